// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds and Coroutine. A coroutine
// may yield null, WaitForSeconds, a Coroutine, a nested IEnumerator, or anything with a public
// `isDone` (WWW, AsyncOperation); EngineLoop resumes it when that is over.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
        }

        bool Waiting()
        {
            if (waitFor == null) return false;
            if (waitFor is WaitForSeconds) return Time.time < resumeAt;
            if (waitFor is Coroutine) return !((Coroutine)waitFor).done;
            // This stub polls any yielded object with a public bool isDone until that property
            // turns true. Unity does not look for such a property: it waits only on its own types,
            // such as AsyncOperation, and resumes after one frame for a yielded object of any
            // other type.
            PropertyInfo isDone = waitFor.GetType().GetProperty("isDone");
            if (isDone != null && isDone.PropertyType == typeof(bool)) return !(bool)isDone.GetValue(waitFor);
            return false;
        }

        /// <summary>Runs the routine up to its next wait, if the current one is over.</summary>
        internal void Advance()
        {
            if (done || lastFrame == Time.frameCount || Waiting()) return;
            lastFrame = Time.frameCount;
            waitFor = null;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitFor = current;
                if (current is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
            done = true;
        }
    }
}
