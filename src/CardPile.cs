/*
 * Keeps an ordered list of card views as a pile whose last element is the top. Adds reparent the
 * card under the pile's transform unless skipReparent is set. The attached view is refreshed after
 * each add, insert, removal or clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CardPileView))]
public class CardPile : MonoBehaviour {
    public CardPileView cardPileView;
    public string pileName;

    [SerializeReference]
    public List<CardView> cards;

    public void Add(CardView card, bool skipReparent = false) {
        cards.Add(card);
        if (!skipReparent) {
            card.transform.SetParent(transform);
        }
        cardPileView.UpdateVisuals();
    }

    public void InsertAtRandom(CardView card, System.Random rng, bool skipReparent = false) {
        // The upper bound of Next is exclusive, so Count + 1 lets the card land anywhere from the
        // front to after the last card: with 3 cards the index is 0 to 3.
        int insertIndex = rng.Next(0, cards.Count + 1);
        cards.Insert(insertIndex, card);
        if (!skipReparent) {
            card.transform.SetParent(transform);
        }
        cardPileView.UpdateVisuals();
    }

    public CardView RemoveAt(int index) {
        CardView card = cards[index];
        cards.RemoveAt(index);
        cardPileView.UpdateVisuals();
        return card;
    }

    public CardView Pop() {
        // Takes from the end of the list; on an empty pile the index is -1 and List throws
        // ArgumentOutOfRangeException.
        return RemoveAt(cards.Count - 1);
    }

    public CardView PopFirstMatching(Func<Card, bool> filter) {
        // Scans from the top down, so the topmost card whose template passes the filter is
        // removed; returns null when none match.
        for (int i = cards.Count - 1; i >= 0; i--) {
            if (filter(cards[i].runtimeCard.template)) {
                return RemoveAt(i);
            }
        }
        return null;
    }

    public void AddRange(IEnumerable<CardView> other, bool skipReparent = false) {
        cards.AddRange(other);
        if (!skipReparent) {
            foreach (CardView card in other) {
                card.transform.SetParent(transform);
            }
        }
        cardPileView.UpdateVisuals();
    }

    public void Clear() {
        cards.Clear();
        cardPileView.UpdateVisuals();
    }

    public void Shuffle(System.Random rng) {
        // Each card gets a fresh random sort key, and the list is replaced by the reordered copy.
        var shuffled = cards.OrderBy(_ => rng.Next()).ToList();
        cards = shuffled;
    }
}
