using System;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.ModelDesk.PlotManager.Configuration;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Automation
{
    /// <summary>
    /// Automation object of the active layout configuration. The <see cref="LayoutConfigurationManager"/>
    /// creates it for an open configuration and marks it invalid when the configuration is closed.
    /// </summary>
    [ComVisible(true)]
    [Guid("CEDC428C-518A-4B7B-B21A-DEF4EB91A68A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMAActivePlotting))]
    public class ActivePlottingAutomation : IMAActivePlotting
    {
        #region Fields

        private readonly LayoutConfigurationManager layoutConfigurationManager;
        private readonly IDataAcquisitionManager dataAcquisitionManager;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance for the active configuration of <paramref name="layoutConfigurationManager"/>.
        /// </summary>
        /// <param name="layoutConfigurationManager">The manager of the active layout configuration.</param>
        /// <param name="dataAcquisitionManager">The data acquisition that plots the configuration.</param>
        public ActivePlottingAutomation(LayoutConfigurationManager layoutConfigurationManager, IDataAcquisitionManager dataAcquisitionManager)
        {
            this.layoutConfigurationManager = layoutConfigurationManager;
            this.dataAcquisitionManager = dataAcquisitionManager;
            IsValid = true;
        }

        #endregion

        #region IMAActivePlotting Members

        /// <summary>
        /// Gets the name of the active layout configuration.
        /// </summary>
        public string Name
        {
            get
            {
                CheckValid();
                return layoutConfigurationManager.ActiveLayoutConfiguration?.Name;
            }
        }

        /// <summary>
        /// Gets or sets (the layout configuration manager, on closing) whether this object still belongs
        /// to the active layout configuration.
        /// </summary>
        public bool IsValid { get; internal set; }

        /// <summary>
        /// Gets whether the data acquisition (plotting) is running.
        /// </summary>
        public bool IsPlotting
        {
            get
            {
                CheckValid();
                return dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Started;
            }
        }

        /// <summary>
        /// Starts the simulation and the plotting, as the ribbon command does; nothing happens while
        /// plotting already runs.
        /// </summary>
        /// <returns>True if plotting runs.</returns>
        public bool StartPlotting()
        {
            CheckValid();
            if (IsPlotting)
            {
                return true;
            }

            return layoutConfigurationManager.ActiveLayoutConfiguration?.IsOpen == true
                && dataAcquisitionManager.StartDataAcquisition();
        }

        /// <summary>
        /// Stops the plotting and the simulation, as the ribbon command does; nothing happens while
        /// plotting does not run.
        /// </summary>
        /// <returns>True if plotting is stopped.</returns>
        public bool StopPlotting()
        {
            CheckValid();
            if (!IsPlotting)
            {
                return true;
            }

            return dataAcquisitionManager.StopDataAcquisition();
        }

        /// <summary>
        /// Saves the layout configuration under a new name in the experiment's configuration folder.
        /// </summary>
        /// <param name="name">The new name of the configuration.</param>
        /// <param name="overwriteExisting">Whether an existing file of that name is overwritten.</param>
        /// <returns>True if the configuration was saved.</returns>
        public bool SaveAs(string name, bool overwriteExisting)
        {
            CheckValid();
            string filePath = layoutConfigurationManager.GenerateAbsoluteFilePath(Path.GetFileNameWithoutExtension(name));
            return layoutConfigurationManager.SaveConfigurationAs(filePath, overwriteExisting);
        }

        /// <summary>
        /// Creates a new layout with <paramref name="rows"/> × <paramref name="columns"/> plotters.
        /// </summary>
        /// <param name="name">The name of the layout.</param>
        /// <param name="rows">The number of plotter rows, 1 or 2.</param>
        /// <param name="columns">The number of plotter columns, 1 or 2.</param>
        /// <param name="overwriteExisting">Whether an existing layout file of that name is overwritten.</param>
        /// <returns>True if the layout was added.</returns>
        /// <exception cref="ArgumentException">The plotter arrangement is not 1×1, 1×2, 2×1 or 2×2.</exception>
        public bool AddLayout(string name, int rows, int columns, bool overwriteExisting)
        {
            CheckValid();
            LayoutType layoutType;
            switch (rows * 10 + columns)
            {
                case 11:
                    layoutType = LayoutType.Layout1x1;
                    break;
                case 12:
                    layoutType = LayoutType.Layout1x2;
                    break;
                case 21:
                    layoutType = LayoutType.Layout2x1;
                    break;
                case 22:
                    layoutType = LayoutType.Layout2x2;
                    break;
                default:
                    throw new ArgumentException("A layout has 1x1, 1x2, 2x1 or 2x2 plotters, not " + rows + "x" + columns + ".");
            }

            return layoutConfigurationManager.LayoutManager is LayoutManager layoutManager
                && layoutManager.AddNewLayout(layoutType, name, overwriteExisting);
        }

        /// <summary>
        /// Saves a layout of the configuration and copies it to a new layout file.
        /// </summary>
        /// <param name="name">The file name of the layout.</param>
        /// <param name="newName">The name of the copy.</param>
        /// <param name="overwriteExisting">Whether an existing layout file of that name is overwritten.</param>
        /// <returns>True if the copy was written.</returns>
        public bool CopyLayout(string name, string newName, bool overwriteExisting)
        {
            CheckValid();
            Layout layout = layoutConfigurationManager.LayoutManager?.FindLayout(name) as Layout;
            if (layout == null || string.IsNullOrEmpty(newName))
            {
                return false;
            }

            // The copy is written under the name as given, so the layout extension is added here.
            string newFileName = newName.EndsWith(".lay", StringComparison.OrdinalIgnoreCase) ? newName : newName + ".lay";
            return layout.CreateCopy(newFileName, overwriteExisting);
        }

        /// <summary>
        /// Removes a layout from the configuration and its file from the experiment.
        /// </summary>
        /// <param name="name">The file name of the layout.</param>
        /// <returns>True if the layout was removed.</returns>
        public bool RemoveLayout(string name)
        {
            CheckValid();
            return layoutConfigurationManager.LayoutManager is LayoutManager layoutManager
                && layoutManager.RemoveLayoutReferenceFromFileSystem(name);
        }

        /// <summary>
        /// Adds a recorded measurement of the experiment to the configuration and opens it.
        /// </summary>
        /// <param name="name">The name of the measurement.</param>
        /// <returns>True if the measurement is open.</returns>
        public bool OpenMeasurement(string name)
        {
            CheckValid();
            return layoutConfigurationManager.MeasurementManager is MeasurementManager measurementManager
                && measurementManager.OpenRecordedMeasurementFromAutomation(name);
        }

        /// <summary>
        /// Removes a recorded measurement from the configuration and its file from the experiment.
        /// </summary>
        /// <param name="name">The name of the measurement.</param>
        /// <returns>True if the measurement was removed.</returns>
        public bool RemoveMeasurement(string name)
        {
            CheckValid();
            return layoutConfigurationManager.MeasurementManager is MeasurementManager measurementManager
                && measurementManager.RemoveRecordedMeasurementReferenceFromFileSystem(name);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Throws if the layout configuration of this object was closed.
        /// </summary>
        private void CheckValid()
        {
            if (!IsValid)
            {
                throw new InvalidOperationException("The layout configuration of this automation object is closed. Get the automation object of the active layout configuration again.");
            }
        }

        #endregion
    }
}
