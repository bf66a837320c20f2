// The tests share the static IoC container and static settings, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
