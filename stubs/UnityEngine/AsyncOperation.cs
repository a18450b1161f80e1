// Stand-in for Unity's AsyncOperation: done when the work behind it (if any) has ended.
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Task task;

        public bool isDone { get { return task == null || task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
