using Xunit;

// The player loop, the singletons and LocalData are process-wide, as in the game: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
