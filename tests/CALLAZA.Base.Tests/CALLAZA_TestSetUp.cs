// CALLAZA_Lang is static: the tests never run in parallel.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
