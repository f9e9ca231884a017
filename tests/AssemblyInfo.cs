using Xunit;

// The engine stand-in holds one scene and the game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
