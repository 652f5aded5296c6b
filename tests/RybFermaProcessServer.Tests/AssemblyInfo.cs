// The tests share one database and the service's static state: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
