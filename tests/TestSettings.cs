// The engine stand-in is one static world: tests run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
