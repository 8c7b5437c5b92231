// A stand-in for the Unity engine (not the engine): coroutines and the runner that resumes them each frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A running coroutine. It runs at once up to its first yield; then, once per frame after Update, it resumes when
    /// its yield allows: null (or anything else) on a later frame, a Coroutine when that one ended, a
    /// CustomYieldInstruction when keepWaiting is false, an AsyncOperation when isDone. A yielded IEnumerator runs nested.
    /// It stops when its behaviour is destroyed or its GameObject deactivated.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new();
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new();
        private object wait;
        private int frame;
        internal bool done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done) running.Add(c);
            return c;
        }

        private void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                frame = Time.frameCount;
                return;
            }
        }

        private bool Ready => wait switch
        {
            Coroutine c => c.done,
            CustomYieldInstruction y => !y.keepWaiting,
            AsyncOperation op => op.isDone,
            _ => Time.frameCount > frame,
        };

        /// <summary>Resumes every coroutine whose yield allows it (once per frame).</summary>
        internal static void RunAll()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready) c.Step();
            }
            running.RemoveAll(c => c.done);
        }

        /// <summary>True while a coroutine waits on a timer or an operation.</summary>
        internal static bool Waiting => running.Any(c => !c.done && (c.wait is CustomYieldInstruction || c.wait is AsyncOperation));

        /// <summary>Stops the coroutines of a behaviour.</summary>
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
                if (c.owner == owner) c.done = true;
        }

        /// <summary>Drops every coroutine (harness reset).</summary>
        internal static void Clear() => running.Clear();
    }
}
