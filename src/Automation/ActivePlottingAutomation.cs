using System;
using System.Runtime.InteropServices;
using torneTec.ModelDesk.PlotManager.Configuration;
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
        /// Gets or sets (the layout configuration manager, on closing) whether this object still belongs
        /// to the active layout configuration.
        /// </summary>
        public bool IsValid { get; internal set; }

        /// <summary>
        /// Starts the simulation and the plotting, as the ribbon command does; nothing happens while
        /// plotting already runs.
        /// </summary>
        /// <returns>True if plotting runs.</returns>
        public bool StartPlotting()
        {
            CheckValid();
            if (dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Started)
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
            if (dataAcquisitionManager.DataAcquisitionState != DataAcquisitionState.Started)
            {
                return true;
            }

            return dataAcquisitionManager.StopDataAcquisition();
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
