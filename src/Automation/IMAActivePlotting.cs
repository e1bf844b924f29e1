using System.Runtime.InteropServices;

namespace torneTec.ModelDesk.PlotManager.Automation
{
    /// <summary>
    /// Automation interface of the active (open) layout configuration: a script starts and stops the
    /// plotting.
    /// </summary>
    [ComVisible(true)]
    [Guid("56349F5E-52C5-4E8E-BC6B-0F3AA4D376EA")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMAActivePlotting
    {
        /// <summary>
        /// Gets whether this object still belongs to the active layout configuration. It becomes invalid
        /// when the configuration is closed; the other members then throw.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Starts the simulation and the plotting of the connected signals.
        /// </summary>
        /// <returns>True if plotting runs.</returns>
        bool StartPlotting();

        /// <summary>
        /// Stops the plotting and the simulation.
        /// </summary>
        /// <returns>True if plotting is stopped.</returns>
        bool StopPlotting();
    }
}
