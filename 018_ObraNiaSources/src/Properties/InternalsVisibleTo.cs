using System.Runtime.CompilerServices;

// The shared test project reaches the internal playback clock and base classes.
[assembly: InternalsVisibleTo("Client.Tests")]
[assembly: InternalsVisibleTo("Syraro")]
