using Xunit;

namespace Scale.Tests
{
    /// <summary>The game's modules are static: tests that touch them run one at a time.</summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }
}
