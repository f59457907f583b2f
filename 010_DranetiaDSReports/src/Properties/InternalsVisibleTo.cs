using System.Runtime.CompilerServices;

// The shared test project tests the report manager, the reports and the comparers, which are
// internal.
[assembly: InternalsVisibleTo("Client.Tests")]
