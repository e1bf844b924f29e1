namespace torneTec.ModelDesk.PlotManager.Measurements
{
    using System;
    using BaseFrameInt = torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using CommonBaseInt = torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using WinForms = System.Windows.Forms;
    using torneTec.Common.MessageHandler;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.ModelDesk.PlotManager.Messages;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using torneTec.ModelDesk.PlotManagerInterfaces.Factories;

    /// <summary>
    /// Implementation of <see cref="IDataAcquisitionManager"/> 
    /// interface.
    /// </summary>
    public class DataAcquisitionManager : IDataAcquisitionManager
    {
        #region Attributs

        private IMessageWrapperExt messageWrapper;
        private IModelManager modelManager;
        private ISimulationController simulationController;
        private ILayoutConfigurationManager layoutConfigurationManager;
        private IDataAcquisitionProperties dataAcquisitionProperties;

        #endregion

        #region Construction and termination

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DataAcquisitionManager"/> class.
        /// </summary>
        /// <param name="messageWrapper">
        /// The message wrapper used to report errors and warnings.
        /// </param>
        /// <param name="modelManager">
        /// The Model manager instance.
        /// </param>
        /// <param name="simulationController">
        /// The simulation controller instance.
        /// </param>
        public DataAcquisitionManager(
            IMessageWrapperExt messageWrapper,
            IModelManager modelManager,
            ISimulationController simulationController)
        {
            this.messageWrapper = messageWrapper;
            this.modelManager = modelManager;
            this.simulationController = simulationController;
            this.dataAcquisitionProperties = new DataAcquisitionProperties();
        }

        #endregion

        /// <summary>
        /// Occurs when an error occurs during data acquisition.
        /// </summary>
        public event DataAcquisitionErrorHandler DataAcquisitionError;

        /// <summary>
        /// Starts the data acquisition.
        /// i.g. updates and runs the model for data acquisition
        /// and starts the monitoring thread for measured data.
        /// </summary>
        /// <returns>true if starting was successful</returns>
        public bool StartDataAcquisition()
        {
            bool simStarted = false;
            bool simStartedCorrectly = true;

            // The factory result is cast with "as", so a provider of another type gives null and
            // the first progress call throws before the try below, leaving the message group
            // opened on the next line unclosed.
            var globalProgressBar = FactoryManager.Instance.GetFactory<IProgressbarProviderFactory>().Create() as IProgressBarProvider;

            messageWrapper.OpenMessageGroup(new IDS_VISUALIZATION_STARTING());
            try
            {
                // Progress steps rise 10, 40, 90, 100 across model update, simulation start,
                // plotting start and finalize.
                globalProgressBar.StartNewGlobalProgress(Properties.Resources.IDS_PROGRESS_DAQ_TITLE);

                globalProgressBar.ChangeDescription(Properties.Resources.IDS_PROGRESS_DAQ_STEP_UPDATE_MODEL);
                globalProgressBar.Step(10);
                ISimulationModel simulationModel = modelManager.UpdateSimulationModel();
                globalProgressBar.ChangeDescription(Properties.Resources.IDS_PROGRESS_SIMSTART_STEP_INIT);
                globalProgressBar.Step(40);

                try
                {
                    messageWrapper.MessageDisplayType = MessageDisplayType.OUTPUTWINDOW | MessageDisplayType.NOTIFICATIONWINDOW;
                    simStartedCorrectly = this.simulationController.StartSimulation(globalProgressBar);
                }
                catch (Exception consEx)
                {
                    // Reached when StartSimulation throws; the simulation counts as not started, so
                    // the plotting steps below are skipped.
                    simStartedCorrectly = false;
                    messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(consEx.GetType().ToString(), consEx.TargetSite.ToString(), consEx.Message), DialogResultCode.None);
                }
                finally
                {
                    // Runs on success and failure alike, so the widened output and notification
                    // display lasts only for the simulation start call.
                    messageWrapper.ResetMessageDisplayType();
                }

                if (simStartedCorrectly)
                {
                    // Waits one second on the calling thread before plotting begins; with Windows
                    // Forms this blocks the UI thread for that time.
                    System.Threading.Thread.Sleep(1000);

                    globalProgressBar.ChangeDescription(Properties.Resources.IDS_PROGRESS_DAQ_STEP_START_PLOTTING);
                    globalProgressBar.Step(90);

                    // Value stores are cleared before the change and completion notifications, so
                    // listeners see empty stores rather than data from an earlier run.
                    // MeasurementManager may be null and the step is then skipped.
                    this.layoutConfigurationManager.MeasurementManager?.CleanUpAllValueStores();

                    this.layoutConfigurationManager.MeasurementManager?.OnValueChange();
                    this.layoutConfigurationManager.MeasurementManager?.OnDataTransmissonComplete();

                    // LayoutManager may be null here, and StopDataAcquisition then skips
                    // StopMeasurement.
                    this.layoutConfigurationManager.LayoutManager?.StartMeasurement();

                    // Start Data Acquisition
                    simulationModel.StartDataAcquisition();

                    // Attach DR methods
                    simulationModel.DataAcquisitionError +=
                        new DataAcquisitionErrorHandler(this.OnDataAcquisitionError);

                    // The return value and the Started event depend on the model's own state after
                    // StartDataAcquisition, not on simStartedCorrectly; a model that did not reach
                    // Started yields false and no state event.
                    if (simulationModel.DataAcquisitionState == DataAcquisitionState.Started)
                    {
                        simStarted = true;
                        RaiseDAQStateChanged(this, DataAcquisitionState.Started);
                    }
                }
            }
            catch (Exception consEx)
            {
                // Catches failures from the model update and plotting steps; simStarted stays
                // false, so the start-failed message is submitted below.
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(consEx.GetType().FullName, consEx.TargetSite.ToString(), consEx.Message), DialogResultCode.None);
            }
            finally
            {
                // Always closes the global progress bar, even after an exception, so no progress
                // display is left open.
                globalProgressBar.ChangeDescription(Properties.Resources.IDS_PROGRESS_DAQ_STEP_FINALIZE);
                globalProgressBar.Step(100);
                globalProgressBar.CloseProgressbar();
            }

            if (simStarted)
            {
                messageWrapper.Submit(new IDS_VISUALIZATION_STARTED());
            }
            else
            {
                messageWrapper.Submit(new IDS_VISUALIZATION_START_FAILED());
            }

            // Closes the group opened at the start; every submitted message above is grouped under
            // it.
            messageWrapper.CloseLastMessageGroup();

            return simStarted;
        }


        /// <summary>
        /// Stops the data acquisition.
        /// i.g. stops the monitoring thread for measured data
        /// and stops the torneTec model.
        /// </summary>
        /// <returns>
        /// true if stopping was successful
        /// </returns>
        public bool StopDataAcquisition()
        {
            try
            {
                // Stop Data Acquisition thread
                modelManager.ActiveSimulationModel.StopDataAcquisition();
                // Removing a new delegate for the same instance method detaches the handler
                // attached in StartDataAcquisition, since delegate equality compares target and
                // method.
                modelManager.ActiveSimulationModel.DataAcquisitionError -=
                    new DataAcquisitionErrorHandler(this.OnDataAcquisitionError);

                // Layout measurement and the simulation are stopped only once the model reports
                // Stopped; otherwise both keep running and false is returned.
                if (DataAcquisitionState.Stopped == modelManager.ActiveSimulationModel.DataAcquisitionState)
                {
                    this.layoutConfigurationManager.LayoutManager?.StopMeasurement();

                    simulationController.StopSimulation();

                    RaiseDAQStateChanged(this, DataAcquisitionState.Stopped);

                    messageWrapper.Submit(new IDS_VISUALIZATION_STOPPED());
                    return true;
                }
                else
                {
                    messageWrapper.Submit(new IDS_VISUALIZATION_STOP_FAILED());

                    return false;
                }
            }
            catch (Exception consEx)
            {
                // Covers a null ActiveSimulationModel as well as failures while stopping; the
                // state event is not raised on this path.
                messageWrapper.Submit(new IDS_VISUALIZATION_STOP_FAILED());
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(consEx.GetType().FullName, consEx.Source, consEx.Message), DialogResultCode.None);
            }

            return false;
        }

        /// <summary>
        /// Gets the data acquisition state.
        /// </summary>
        /// <value>The state of the data acquisition.</value>
        public DataAcquisitionState DataAcquisitionState
        {
            get
            {
                // With no active model, acquisition counts as Stopped, so
                // OnConfigurationStateChanged never tries to stop it.
                if (null != modelManager.ActiveSimulationModel)
                {
                    return modelManager.ActiveSimulationModel.DataAcquisitionState;
                }
                else
                {
                    return DataAcquisitionState.Stopped;
                }
            }
        }

        #region Properties IDataAcquisitionProperties

        /// <summary>
        /// Property to hold all necessary data acquisition constraints for the data acquisition manager
        /// </summary>
        public IDataAcquisitionProperties DataAcquisitionProperties
        {
            get
            {
                return this.dataAcquisitionProperties;
            }
            set
            {
                this.dataAcquisitionProperties = value;
            }
        }

        /// <summary>
        /// Raises the data acquisition state changed event.
        /// </summary>
        public event DAQStateChangedHandler DAQStateChanged;

        /// <summary>
        /// Sets the ILayoutConfigurationManager.
        /// </summary>
        /// <value>The layout configuration manager.</value>
        public ILayoutConfigurationManager LayoutConfigurationManager
        {
            set
            {
                // A null value is ignored, keeping the previous manager and its subscription;
                // assigning a new non-null manager does not unsubscribe from the old one.
                if (null != value)
                {
                    this.layoutConfigurationManager = value;
                    this.layoutConfigurationManager.ConfigurationStateChanged += OnConfigurationStateChanged;
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Prepares the object for release.
        /// </summary>
        /// <remarks>
        /// This methods un-initializes all fields of the object. As a result
        /// the object cannot be used anymore after calling this method.
        /// </remarks>
        public void Uninitialize()
        {
            // Unsubscribes before dropping the reference so the layout configuration manager no
            // longer calls back into this object.
            if (null != this.layoutConfigurationManager)
            {
                this.layoutConfigurationManager.ConfigurationStateChanged -= OnConfigurationStateChanged;
            }

            this.layoutConfigurationManager = null;
            this.modelManager = null;
            this.messageWrapper = null;
            this.simulationController = null;
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Disposes all nested disposable member fields
        /// and sets their references to null.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // To support proper disposing in derived classes
        protected virtual void Dispose(bool disposing)
        {
            // Detaches from ConfigurationStateChanged, as Uninitialize does, and drops references.
            if (disposing)
            {
                if (null != this.layoutConfigurationManager)
                {
                    this.layoutConfigurationManager.ConfigurationStateChanged -= OnConfigurationStateChanged;
                }

                this.messageWrapper = null;
                this.modelManager = null;
                this.simulationController = null;
                this.layoutConfigurationManager = null;
            }
        }

        #endregion

        #region Handler methods

        /// <summary>
        /// Raises the DataAcquisitionError event
        /// </summary>
        /// <param name="sender">
        /// Sender of this method. Type: object.
        /// </param>
        /// <param name="errorType">
        /// Specifies the encountered error type
        /// Type: DataAcquisitionErrorType.
        /// </param>
        protected virtual void RaiseDataAcquisitionError(object sender, DataAcquisitionErrorType errorType)
        {
            // Copies the delegate to a local so a handler removed between the null check and the
            // call cannot cause a null invocation.
            DataAcquisitionErrorHandler handler = this.DataAcquisitionError;
            if (handler != null)
            {
                handler(sender, errorType);
            }
        }

        /// <summary>
        /// Handles errors reported by the simulation model during data acquisition.
        /// </summary>
        /// <param name="sender">
        /// Sender of this method. Type: object.
        /// </param>
        /// <param name="errorType">
        /// Specifies the encountered error type
        /// Type: DataAcquisitionErrorType.
        /// </param>
        private void OnDataAcquisitionError(object sender, DataAcquisitionErrorType errorType)
        {
            // Directly re-raise error event
            RaiseDataAcquisitionError(sender, errorType);

            switch (errorType)
            {
                case DataAcquisitionErrorType.Timeout:
                    // The number passed to the timeout message is fixed here and not taken from
                    // any setting in this class.
                    messageWrapper.Submit(new IDS_DAQ_TIMEOUT_ERROR(5000));
                    // Every handled error type stops acquisition; any other error type is only
                    // re-raised, with no message or stop.
                    StopDataAcquisition();
                    break;

                case DataAcquisitionErrorType.MMFAccessError:
                case DataAcquisitionErrorType.MMFOpenError:
                    messageWrapper.Submit(new IDS_DAQ_MMF_ACCESS_ERROR());
                    StopDataAcquisition();
                    break;

                case DataAcquisitionErrorType.PHContError:
                    messageWrapper.Submit(new IDS_DAQ_RT_UNKNOWN_ERROR());
                    StopDataAcquisition();
                    break;
            }
        }

        /// <summary>
        /// Raises the DAQState-Changed event
        /// </summary>
        /// <param name="sender">
        /// Sender of this method. Type: object.
        /// </param>
        /// <param name="state">
        /// Specifies the new state.
        /// Type: DataAcquisitionState
        /// </param>
        protected virtual void RaiseDAQStateChanged(object sender, DataAcquisitionState state)
        {
            // Same local copy as in RaiseDataAcquisitionError, guarding against a concurrent
            // unsubscribe.
            DAQStateChangedHandler handler = this.DAQStateChanged;
            if (handler != null)
            {
                handler(sender, state);
            }
        }

        /// <summary>
        /// Method to handle state changes of the
        /// ILayoutConfigurationManager object.
        /// </summary>
        /// <param name="sender">
        /// Sender of this method. Type: object.
        /// </param>
        /// <param name="state">
        /// Specifies the new state of the
        /// ILayoutConfigurationManager object.
        /// Type: ConfigurationState
        /// </param>
        private void OnConfigurationStateChanged(object sender, torneTec.ModelDesk.PlotManagerInterfaces.ConfigurationState state)
        {
            // Any configuration state other than Stopped stops a running acquisition, so changing
            // the layout setup while measuring ends the measurement.
            if (ConfigurationState.Stopped != state)
            {
                if (DataAcquisitionState.Started == DataAcquisitionState)
                {
                    StopDataAcquisition();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Implementation of <see cref="IDataAcquisitionProperties"/> 
    /// interface.
    /// </summary>
    public class DataAcquisitionProperties : IDataAcquisitionProperties
    {
        #region Attributs

        #region StartDataAcquisition().downsampling

        /// <summary>
        /// Gets or sets the downsampling factor of the data acquisition.
        /// </summary>
        /// <remarks>
        /// Default value: 1
        /// </remarks>
        public long Downsampling
        {
            get
            {
                return this.downsampling;
            }
            set
            {
                this.downsampling = value;
            }
        }

        /// <summary>
        /// Starts at 1; the setter accepts any value, including zero and negative numbers.
        /// </summary>
        private long downsampling = 1L;

        #endregion

        #endregion

        #region Construction and termination

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DataAcquisitionProperties"/> class.
        /// </summary>
        public DataAcquisitionProperties()
        {

        }

        #endregion
    }
}
