using Xunit;
// Mono の WinForms/libgdiplus はスレッドセーフでないので、テストは一つずつ流す
[assembly: CollectionBehavior(DisableTestParallelization = true)]
