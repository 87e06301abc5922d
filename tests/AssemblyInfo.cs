// The project's code keeps static state (settings caches, the plug-in stand-in), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
