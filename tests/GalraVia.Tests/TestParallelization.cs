using Xunit;

// The program keeps its mapper, communication facade and serial line in static state; tests that
// build the program's kernel therefore run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
