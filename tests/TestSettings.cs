// The test process. The engine stand-in is one static world: tests run one at a time. Its web requests (a bundle of the
// CDN folder) end on pool threads, while the test runner keeps some of the pool's threads busy and the pool adds one only
// every half second when it runs short: on a machine of two cores, a download would then wait out hundreds of frames.
// The pool starts with threads enough.
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSettings
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void EnoughPoolThreads()
    {
        ThreadPool.GetMinThreads(out int workers, out int completions);
        ThreadPool.SetMinThreads(System.Math.Max(workers, 16), System.Math.Max(completions, 16));
    }
}
