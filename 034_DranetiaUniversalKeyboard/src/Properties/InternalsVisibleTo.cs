using System.Runtime.CompilerServices;

// The tests feed reports to the (internal) KBD5000 modules.
[assembly: InternalsVisibleTo("Client.Tests")]
