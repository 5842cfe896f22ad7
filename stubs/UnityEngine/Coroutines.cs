// Stand-in for Unity's coroutines and yield instructions: a started coroutine runs to its first yield at once and is resumed by the frame loop (null, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, a nested IEnumerator, a Coroutine, an AsyncOperation, a CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Other,
            Async,
            Custom
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal Wait wait;
        internal int notBeforeFrame;
        internal float until;
        internal Coroutine waitingFor;
        internal AsyncOperation asyncOp;
        internal CustomYieldInstruction custom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < waitUntil;
                if (!wait)
                {
                    waitUntil = -1f;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            waitUntil = -1f;
        }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no priority or allowSceneActivation, so
    /// completion depends only on Complete being called.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        /// <summary>
        /// Handlers are run only once, inside Complete, and a handler added after that is never
        /// called; Unity instead calls a handler at once if it is registered after the operation
        /// has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            if (completed != null)
            {
                try
                {
                    completed(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // Runs the coroutines of every script.
    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || owner.gameObject == null)
            {
                Debug.LogError("Coroutine couldn't be started because the script has been destroyed.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            running.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                if (SetWait(co, top.Current))
                {
                    return;
                }
            }
        }

        // Returns false when the coroutine goes on at once.
        private static bool SetWait(Coroutine co, object y)
        {
            co.wait = Coroutine.Wait.None;
            co.waitingFor = null;
            co.asyncOp = null;
            co.custom = null;
            co.notBeforeFrame = EngineLoop.FrameCount + 1;
            if (y == null)
            {
                co.wait = Coroutine.Wait.NextFrame;
                return true;
            }
            if (y is WaitForSeconds ws)
            {
                co.wait = Coroutine.Wait.Seconds;
                co.until = Time.time + ws.seconds;
                return true;
            }
            if (y is WaitForEndOfFrame)
            {
                co.wait = Coroutine.Wait.EndOfFrame;
                co.notBeforeFrame = EngineLoop.FrameCount;
                return true;
            }
            if (y is Coroutine other)
            {
                if (other.done)
                {
                    return false;
                }
                co.wait = Coroutine.Wait.Other;
                co.waitingFor = other;
                other.waiters.Add(co);
                return true;
            }
            if (y is AsyncOperation op)
            {
                co.wait = Coroutine.Wait.Async;
                co.asyncOp = op;
                return true;
            }
            if (y is CustomYieldInstruction custom)
            {
                if (!KeepWaiting(co, custom))
                {
                    return false;
                }
                co.wait = Coroutine.Wait.Custom;
                co.custom = custom;
                return true;
            }
            if (y is IEnumerator nested)
            {
                co.stack.Push(nested);
                return false;
            }
            co.wait = Coroutine.Wait.NextFrame;
            return true;
        }

        private static bool KeepWaiting(Coroutine co, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e, co.owner);
                return false;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
            {
                if (!w.done && w.wait == Coroutine.Wait.Other && w.waitingFor == co)
                {
                    Step(w);
                }
            }
            co.waiters.Clear();
        }

        internal static void RunFrame()
        {
            int frame = EngineLoop.FrameCount;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.wait == Coroutine.Wait.EndOfFrame || frame < co.notBeforeFrame)
                {
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Seconds:
                        ready = Time.time >= co.until;
                        break;
                    case Coroutine.Wait.Other:
                        // Resumed by the other's end; a stopped one lets it go on here.
                        ready = co.waitingFor.done;
                        break;
                    case Coroutine.Wait.Async:
                        ready = co.asyncOp.isDone;
                        break;
                    case Coroutine.Wait.Custom:
                        ready = !KeepWaiting(co, co.custom);
                        break;
                    default:
                        ready = true;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void RunEndOfFrame()
        {
            int frame = EngineLoop.FrameCount;
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && frame >= co.notBeforeFrame)
                {
                    Step(co);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner != owner || co.done)
                {
                    continue;
                }
                if ((routine != null && co.routine == routine) || (coroutine != null && co == coroutine)
                    || (methodName != null && co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
        }
    }
}
