using Xunit;

// The plug-in keeps its connection, licence and event table in static state, so tests run one
// at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
