using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Xunit;

// The player loop, the singletons and LocalData are process-wide, as in the game: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    // As the Unity player and the start program: what a thread the game started throws is logged and ends that
    // thread, not the process.
    [ModuleInitializer]
    internal static void PlayerRules() => ExceptionHandling.SetUnhandledExceptionHandler(e => { UnityEngine.Debug.LogException(e); return true; });
}
