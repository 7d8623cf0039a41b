using Xunit;

// The engine stand-in and the game keep static state: tests that use them run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [CollectionDefinition("Engine")]
    public class EngineCollection
    {
    }
}
