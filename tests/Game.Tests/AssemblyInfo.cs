using Xunit;

// The game sessions run in parallel only when a test starts them itself.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
