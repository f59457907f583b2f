using System.Runtime.CompilerServices;

// The shared test project reaches the alarm search's filter.
[assembly: InternalsVisibleTo("Client.Tests")]
