// The tests of several parts create the process-wide GameApplication: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
