// Temporary until the engine core is merged (it defines YieldInstruction in Coroutines.cs).
namespace UnityEngine
{
    public class YieldInstruction {}
}
