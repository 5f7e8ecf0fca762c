// The apps keep process-wide state (DBController, the Forms platform, the URL settings): test collections run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
