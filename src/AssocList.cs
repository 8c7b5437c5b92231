/*
 * Keeps elements tagged with positive, increasing nonces starting at 1. Removing an element
 * negates its nonce instead of deleting the entry, so enumeration, which skips entries whose nonce
 * is not positive, stays valid while items are removed. Purge deletes removed entries, and Restore
 * can bring a removed entry back in its original position until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssocList<T> : IEnumerable<T>
{
    [SerializeReference]
    List<(int nonce, T elem)> alist = new();
    [SerializeField]
    int nonceCount = 1;

    public AssocList() {
        alist = new();
        nonceCount = 1;
    }

    public int Add(T elem) {
        alist.Add((nonceCount, elem));
        nonceCount += 1;
        // Returns the nonce just assigned, so the first Add returns 1 and leaves nonceCount at 2.
        return nonceCount-1;
    }

    /// <summary>
    /// The adder receives the nonce that the following Add will assign, so the element can hold its
    /// own handle.
    /// </summary>
    public int AddWithNonce(Func<int, T> adder) {
        var nonce = nonceCount;
        var value = adder(nonce);
        return Add(value);

    }

    // Ensure that the element was removed before calling
    public void Restore(int nonce, T data) {
        if (nonce <= 0) {
            // `0`: adding was skipped due to invalid info at applying
            return;
        }
        // Removed entries are stored under the negated nonce. For example, removing nonce 3 leaves
        // (-3, elem), so Restore looks for -3.
        var index = FindPlace(-nonce);
        if (index == -1) {
            throw new ArgumentException($"Removed element with nonce {nonce} not found");
        }
        alist[index] = (nonce, data);
    }

    // Check for liveness of the `nonce` first
    public T Get(int nonce) {
        var index = GetIndex(nonce);
        if (index == -1) {
            throw new IndexOutOfRangeException($"Cannot find an element with nonce {nonce}");
        }
        return alist[index].elem;
    }

    private int FindPlace(int nonce) {
        for (int i=0; i<alist.Count; ++i) {
            if (alist[i].nonce == nonce) {
                return i;
            }
        }
        return -1;
    }

    public int GetIndex(int nonce) {
        if (nonce <= 0) {
            return -1;
        }
        return FindPlace(nonce);
    }

    public void Remove(int nonce) {
        var index = GetIndex(nonce);
        if (index == -1) {
            return;
        }
        RemoveByIndex(index);
    }

    public void RemoveByIndex(int index) {
        // Negating keeps the entry's index and the list length unchanged until Purge runs.
        alist[index] = (-alist[index].nonce, alist[index].elem);
    }

    public void Purge() {
        // After this, Restore throws for any nonce that was purged.
        alist.RemoveAll(x => x.nonce <= 0);
    }

    public IEnumerator<T> GetEnumerator() {
        for (int i=0; i<alist.Count; ++i) {
            if (alist[i].nonce > 0) {
                yield return alist[i].elem;
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
