// The engine stand-in keeps one scene, one clock and one input state per process, as Unity does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
