// Stand-in for UnityEngine.AsyncOperation: a coroutine waits on it until isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1 : 0; } }
    }
}
