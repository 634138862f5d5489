// The engine stand-in is one static world, so tests that boot the player run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
