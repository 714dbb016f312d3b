// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and AsyncOperation: what a
// coroutine can wait on; EngineLoop resumes each once per frame when its wait is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Here progress is only 0 until isDone and then 1, while Unity reports intermediate values
        /// as the load goes on.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        float waitUntil;
        int stepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (done || stepFrame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.time >= waitUntil - 1e-5f;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is WWW) return ((WWW)wait).isDone;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            return true;
        }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                wait = top.Current;
                if (wait is IEnumerator) { stack.Push((IEnumerator)wait); continue; }
                if (wait is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)wait).seconds;
                return;
            }
            done = true;
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
                if (c.wait == this && !c.done) c.Step();
        }
    }
}
