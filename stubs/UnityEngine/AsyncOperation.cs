// Stand-in for UnityEngine.AsyncOperation: a coroutine waits on it until isDone, which a background
// task may set.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;

        public bool isDone { get { return done; } internal set { done = value; } }
        public float progress { get { return isDone ? 1 : 0; } }
    }
}
