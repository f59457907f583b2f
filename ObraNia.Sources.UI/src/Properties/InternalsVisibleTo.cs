using System.Runtime.CompilerServices;

// The shared test project reaches the time conversion, the mask grid and the PTZ and zoom rules.
[assembly: InternalsVisibleTo("Client.Tests")]
