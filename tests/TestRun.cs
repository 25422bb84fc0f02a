// The tests drive Windows Forms under Mono, which has one display connection for the whole
// process: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
