using Xunit;

// The parts share the host's engine, projects and message storage: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
