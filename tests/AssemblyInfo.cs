using Xunit;

// The tests share the process's ATLAS_MACHINE setting and Loc's language, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
