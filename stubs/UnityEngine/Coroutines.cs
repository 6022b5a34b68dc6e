// Stand-in for UnityEngine's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, CustomYieldInstruction) and the stepping of running coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// StandIn's frame loop advances these coroutines. Any yielded object other than
    /// WaitForSeconds, WaitForEndOfFrame, a Coroutine or a nested IEnumerator resumes on the next
    /// frame, unlike Unity, where for example a yielded AsyncOperation waits until it completes.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (end < 0) end = Time.unscaledD + waitTime;
                if (Time.unscaledD < end - 1e-6) return true;
                end = -1;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double resumeAt;
        int lastFrame = -1;

        Coroutine() { }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            StandIn.running.Add(c);
            c.Advance();
            return c;
        }

        // Runs the routine (and the routines nested in it) to its next wait.
        void Advance()
        {
            wait = null;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; break; }
                if (done) break;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                wait = y;
                lastFrame = StandIn.inFrame ? Time.frameCount : Time.frameCount - 1;
                if (y is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
                break;
            }
        }

        bool Ready(bool endOfFrame)
        {
            if (endOfFrame) return wait is WaitForEndOfFrame;
            if (wait is WaitForEndOfFrame || lastFrame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.timeD >= resumeAt - 1e-6;
            if (wait is Coroutine other) return other.done;
            return true;
        }

        // One pass over the running coroutines: after Update, or at the end of the frame for WaitForEndOfFrame.
        internal static void Step(bool endOfFrame)
        {
            var list = StandIn.running;
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                var c = list[i];
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready(endOfFrame)) c.Advance();
            }
            list.RemoveAll(c => c.done);
        }
    }
}
