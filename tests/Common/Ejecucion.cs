using Xunit;

// Mono's runtime and WinForms are not safe when test classes run side by side (test host crashes,
// shared WinForms state): the suite runs its classes one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
