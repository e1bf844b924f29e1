using System.Runtime.InteropServices;

namespace torneTec.ModelDesk.PlotManager.Automation
{
    /// <summary>
    /// Automation interface of the active (open) layout configuration: a script starts and stops the
    /// plotting, queries the state, saves the configuration under a new name and manages its layouts
    /// and recorded measurements. All file names are names in the experiment's pool.
    /// </summary>
    [ComVisible(true)]
    [Guid("56349F5E-52C5-4E8E-BC6B-0F3AA4D376EA")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMAActivePlotting
    {
        /// <summary>
        /// Gets the name of the active layout configuration.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets whether this object still belongs to the active layout configuration. It becomes invalid
        /// when the configuration is closed; every other member then throws.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets whether the data acquisition (plotting) is running.
        /// </summary>
        bool IsPlotting { get; }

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

        /// <summary>
        /// Saves the layout configuration under a new name and makes the copy the active configuration.
        /// This object then becomes invalid; the copy's object is returned by the component's
        /// AutomationWrapper.
        /// </summary>
        /// <param name="name">The new name of the configuration (without path and extension).</param>
        /// <param name="overwriteExisting">Whether an existing file of that name is overwritten.</param>
        /// <returns>True if the configuration was saved.</returns>
        bool SaveAs(string name, bool overwriteExisting);

        /// <summary>
        /// Creates a new layout with <paramref name="rows"/> × <paramref name="columns"/> plotters
        /// (1×1, 1×2, 2×1 or 2×2) and adds it to the configuration.
        /// </summary>
        /// <param name="name">The name of the layout.</param>
        /// <param name="rows">The number of plotter rows, 1 or 2.</param>
        /// <param name="columns">The number of plotter columns, 1 or 2.</param>
        /// <param name="overwriteExisting">Whether an existing layout file of that name is overwritten.</param>
        /// <returns>True if the layout was added.</returns>
        bool AddLayout(string name, int rows, int columns, bool overwriteExisting);

        /// <summary>
        /// Saves a layout of the configuration and copies it to a new layout file of the experiment.
        /// </summary>
        /// <param name="name">The file name of the layout.</param>
        /// <param name="newName">The name of the copy.</param>
        /// <param name="overwriteExisting">Whether an existing layout file of that name is overwritten.</param>
        /// <returns>True if the copy was written.</returns>
        bool CopyLayout(string name, string newName, bool overwriteExisting);

        /// <summary>
        /// Removes a layout from the configuration and its file from the experiment.
        /// </summary>
        /// <param name="name">The file name of the layout.</param>
        /// <returns>True if the layout was removed.</returns>
        bool RemoveLayout(string name);

        /// <summary>
        /// Adds a recorded measurement of the experiment to the configuration (if it is not there yet)
        /// and opens it.
        /// </summary>
        /// <param name="name">The name of the measurement.</param>
        /// <returns>True if the measurement is open.</returns>
        bool OpenMeasurement(string name);

        /// <summary>
        /// Removes a recorded measurement from the configuration and its file from the experiment.
        /// </summary>
        /// <param name="name">The name of the measurement.</param>
        /// <returns>True if the measurement was removed.</returns>
        bool RemoveMeasurement(string name);
    }
}
