using System.Runtime.CompilerServices;

// The tests reach the parts that the facade creates, as the facade creates them.
[assembly: InternalsVisibleTo("PlotManager.Tests")]
