using System;
using System.Linq;
using torneTec.ModelDesk.BaseLibraries.Controls;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Configuration
{
    /// <summary>
    /// This class holds and manages all data of a layout configuration.
    /// </summary>
    public partial class LayoutConfiguration : ILayoutConfiguration
    {
        /// <summary>
        /// Name of this configuration
        /// </summary>
        private string name;

        /// <summary>
        /// Version of this configuration
        /// </summary>
        private string version;

        /// <summary>
        /// Author of this configuration
        /// </summary>
        private string author;

        /// <summary>
        /// Comment of this configuration
        /// </summary>
        private string comment;

        /// <summary>
        /// Date and time, when this configuration was created
        /// </summary>
        private System.DateTime createdDate;

        /// <summary>
        /// Date and time, when this configuration was lastly modified
        /// </summary>
        private System.DateTime lastModifiedDate;

        /// <summary>
        /// If true, the configuration was modified, but was not be saved
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// True, if the configuration is open.
        /// </summary>
        private bool isOpen;

        /// <summary>
        /// Gets or sets the signal buffer size.
        /// </summary>
        private long signalBufferSize;

        /// <summary>
        /// Instance of the measurement manager
        /// </summary>
        private IMeasurementManager measurementManager;

        /// <summary>
        /// Instance of the layout manager
        /// </summary>
        private ILayoutManager layoutManager;

        /// <summary>
        /// Instance of the serialization helper
        /// </summary>
        private ISerializationHelper serializationHelper;

        /// <summary>
        /// Instance of the trigger manager
        /// </summary>
        private ITriggerManager triggerManager;

        /// <summary>
        /// Instance of the message wrapper
        /// </summary>
        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// Initializes a new instance of the LayoutConfiguration class.
        /// </summary>
        /// <param name="name">Name of the layout configuration.</param>
        /// <param name="messageWrapper">Instance of IMessageWrapperExt</param>
        /// <param name="measurementManager">Instance of IMeasurementManager</param>
        /// <param name="layoutManager">Instance of ILayoutManager</param>
        /// <param name="serializationHelper">Instance of ISerializationHelper</param>
        /// <param name="triggerManager">Instance of ITriggerManager</param>
        /// <param name="projectManagerAdapter">Instance of IMDLDProjectManagerAdapter</param>
        public LayoutConfiguration(string name, IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager, ILayoutManager layoutManager, ISerializationHelper serializationHelper, ITriggerManager triggerManager, IMDLDProjectManagerAdapter projectManagerAdapter)
        {
            this.name = string.Empty;
            this.version = string.Empty;
            this.author = string.Empty;
            this.comment = string.Empty;
            this.createdDate = DateTime.Now;
            this.lastModifiedDate = DateTime.Now;
            // The default buffer size is read from the shared constant at construction time, so it
            // reflects any earlier change made through SignalBufferSize.
            this.signalBufferSize = PlotManagerConstants.VALUESTORE_SIZE;
            this.name = name;
            // New configurations always start with format version "2.0". Loading a file may
            // overwrite it through VersionOfDocument.
            this.version = "2.0";
            this.createdDate = DateTime.Now;
            this.lastModifiedDate = DateTime.Now;
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.layoutManager = layoutManager;
            this.serializationHelper = serializationHelper;
            this.triggerManager = triggerManager;
            this.projectManagerAdapter = projectManagerAdapter;
        }

        #region Properties

        /// <summary>
        /// Gets and sets the version of the layout configuration format
        /// </summary>
        public string VersionOfDocument
        {
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Gets and sets the Name of this configuration
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets and sets the date, when this configuration was created
        /// </summary>
        public System.DateTime CreatedDate
        {
            get
            {
                return this.createdDate;
            }

            set
            {
                this.createdDate = value;
            }
        }

        /// <summary>
        /// Gets and sets the date, when this configuration was lastly modified
        /// </summary>
        public System.DateTime LastModifiedDate
        {
            get
            {
                return this.lastModifiedDate;
            }

            set
            {
                this.lastModifiedDate = value;
            }
        }

        /// <summary>
        /// Gets and sets the Author of this configuration
        /// </summary>
        public string Author
        {
            get
            {
                return this.author;
            }

            set
            {
                this.author = value;
            }
        }

        /// <summary>
        /// Gets and sets the Comment of this configuration
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                this.comment = value;
            }
        }

        /// <summary>
        /// Gets or sets the downsampling
        /// </summary>
        public long Downsampling
        {
            get
            {
                return this.measurementManager.DataAcquisitionManager.DataAcquisitionProperties.Downsampling;
            }

            set
            {
                // Zero and negative values are ignored without notice, so the acquisition keeps
                // its previous downsampling.
                if (value > 0)
                {
                    this.measurementManager.DataAcquisitionManager.DataAcquisitionProperties.Downsampling = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
        }

        /// <summary>
        /// Gets and sets the current value who shows the changed state, true if data was changed, but not saved
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                // While the configuration is Opened, Recording or Closing, assignments are ignored
                // and the project manager is not informed. Only the remaining states store the
                // flag and propagate it.
                switch (this.ConfigurationState)
                {
                    case ConfigurationState.Opened:
                        break;
                    case ConfigurationState.Recording:
                        break;
                    case ConfigurationState.Closing:
                        break;
                    default:
                        this.isDirty = value;
                        this.projectManagerAdapter.SetItemDirtyFlag(this.isDirty, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.LayoutConfigurationsContent, this.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the signal buffer size
        /// </summary>
        public long SignalBufferSize
        {
            get { return this.signalBufferSize; }

            set
            {
                // Values below 1000 are ignored without notice, and no event is raised.
                if (value >= 1000)
                {

                    this.signalBufferSize = value;
                    // This also writes the shared constant, which later configurations use as
                    // their default. The cast to int truncates values above int.MaxValue.
                    PlotManagerConstants.VALUESTORE_SIZE = (int) value;
                    // Subscribers are notified only when the value was accepted.
                    this.SignalBufferSizeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or Sets the ConfigurationState
        /// </summary>
        public ConfigurationState ConfigurationState { get; set; }

        /// <summary>
        /// Gets the instance of Trigger Manager
        /// </summary>
        public ITriggerManager TriggerManager
        {
            get
            {
                return this.triggerManager;
            }
        }

        /// <summary>
        /// Gets the instance of layout Manager
        /// </summary>
        public ILayoutManager LayoutManager
        {
            get
            {
                return this.layoutManager;
            }
        }

        /// <summary>
        /// Gets the instance of measurement Manager
        /// </summary>
        public IMeasurementManager MeasurementManager
        {
            get
            {
                return this.measurementManager;
            }
        }

        /// <summary>
        /// Gets or sets an event, fired if the signal buffer size has changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler SignalBufferSizeChanged;
        #endregion

        /// <summary>
        /// This function loads the configuration from a file
        /// </summary>
        /// <param name="fileName">The name of the layout configuration file</param>
        /// <param name="layoutConfigurationSerializer"></param>
        /// <returns>If true, the configuration was successfuly loaded.</returns>
        public bool Load(string fileName, ILayoutConfigurationSerializer layoutConfigurationSerializer)
        {
            bool success = false;

            if (!string.IsNullOrEmpty(fileName) && layoutConfigurationSerializer != null)
            {
                if (layoutConfigurationSerializer.DeserializeLayoutConfiguration(fileName, this))
                {
                    // Clearing the flag has no effect while the state is Opened, Recording or
                    // Closing.
                    this.IsDirty = false;
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// This function saves this configuration under a specified file.
        /// </summary>
        /// <param name="layoutConfigurationSerializer"></param>
        /// <returns>If true, the configuration was successfully saved.</returns>
        public bool Save(ILayoutConfigurationSerializer layoutConfigurationSerializer)
        {
            bool success = false;
            if (this.serializationHelper != null && layoutConfigurationSerializer != null)
            {
                // A null extension is passed, so the helper decides the extension for the layout
                // configuration file type.
                string fileName = this.serializationHelper.GenerateAbsoluteFilePath(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes.LayoutConfiguration, this.name, null, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.ProjectUser);

                // Layouts and triggers are saved only after the configuration file itself was
                // written successfully.
                if (layoutConfigurationSerializer.SerializeLayoutConfiguration(this, fileName, true))
                {
                    this.IsDirty = false;
                    success = true;

                    try
                    {
                        // Information messages are enabled for the sub-saves. The finally block
                        // always restores the previous display type.
                        this.messageWrapper.MessageDisplayType = MessageDisplayType.EnableInformation;

                        foreach (ILayout item in this.layoutManager.LayoutDocuments)
                        {
                            this.layoutManager.SaveLayout(item.FileName);
                        }

                        foreach (ITriggerRule item in this.triggerManager.StartTriggerRules)
                        {
                            this.triggerManager.SaveTrigger(item.Name, TriggerType.StartTrigger);
                        }

                        foreach (ITriggerRule item in this.triggerManager.StopTriggerRules)
                        {
                            this.triggerManager.SaveTrigger(item.Name, TriggerType.StopTrigger);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while saving a layout or trigger is only reported. The method
                        // still returns true, because the configuration file was written.
                        this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message));
                    }
                    finally
                    {
                        this.messageWrapper.ResetMessageDisplayType();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// This function closes all open documents, layouts and trigger
        /// </summary>
        /// <param name="options">The close option (save or not save?)</param>
        /// <returns>True, if all configuration items are successfuly closed.</returns>
        public bool Close(CloseOptions options)
        {
            bool success = false;

            // Each close result is combined with &=, so every item is still attempted after an
            // earlier one refuses to close.
            bool allClosed = true;
            try
            {
                this.messageWrapper.MessageDisplayType = MessageDisplayType.EnableInformation;
                if (this.layoutManager != null && this.layoutManager.LayoutDocuments != null)
                {
                    foreach (ILayout item in this.layoutManager.LayoutDocuments)
                    {
                        allClosed &= this.layoutManager.CloseLayout(item.FileName, options);
                    }
                }

                if (this.triggerManager != null)
                {
                    allClosed &= this.triggerManager.CloseTrigger(options);
                }

                if (this.measurementManager != null && this.measurementManager.MeasurementDocuments != null)
                {
                    foreach (IMeasurement item in this.measurementManager.MeasurementDocuments)
                    {
                        allClosed &= this.measurementManager.CloseMeasurement(item, options, true);
                    }

                    // Simulation measurement references are removed even if some measurements did
                    // not close.
                    this.measurementManager.RemoveAllSimulationMeasurementReferences();
                }

                // The configuration stays open when any item refused to close, for example after
                // the user cancelled.
                this.isOpen = !allClosed;
                success = allClosed;
                // The dirty flag is cleared even on a partial close, subject to the state rule in
                // IsDirty.
                this.IsDirty = false;
            }
            catch (Exception ex)
            {
                // After an exception the method returns false and isOpen keeps its previous value.
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.Source, ex.Message));
            }
            finally
            {
                this.messageWrapper.ResetMessageDisplayType();
            }

            return success;
        }

        /// <summary>
        /// This function opens all layouts and trigger belongs to this configuration
        /// </summary>
        /// <returns>if all configuration items are found true, otherwise false</returns>
        public bool Open()
        {
            IProgressBarProvider progressProvider = new ProgressBarProvider();
            progressProvider.StartNewGlobalProgress(Properties.Resources.IDS_PROGRESS_OPEN_LC_TITLE);
            progressProvider.ChangeDescription(Properties.Resources.IDS_PROGRESS_OPEN_LC_STEP_INIT);
            // Progress advances in fixed steps of 10, 30, 60 and 90 across the four phases.
            progressProvider.Step(10);
            try
            {
                // The configuration is marked open before loading starts. It is reset only if an
                // exception escapes.
                this.isOpen = true;
                // Simulation measurements are initialized before the measurement list is walked,
                // so they are included in it.
                this.measurementManager.InitializeSimulationMeasurements();

                progressProvider.ChangeDescription(Properties.Resources.IDS_PROGRESS_OPEN_LC_STEP_MEASUREMENTS);
                progressProvider.Step(30);
                foreach (IMeasurement item in this.measurementManager.MeasurementDocuments)
                {
                    if (!item.IsOpen)
                    {
                        this.measurementManager.OpenMeasurement(item);
                    }
                }

                progressProvider.ChangeDescription(Properties.Resources.IDS_PROGRESS_OPEN_LC_STEP_LAYOUTS);
                progressProvider.Step(60);
                foreach (ILayout item in this.layoutManager.LayoutDocuments)
                {
                    if (!item.IsOpen)
                    {
                        // Layouts that are not open are loaded from their files.
                        this.layoutManager.OpenLayout(item.FileName);
                    }
                    else
                    {
                        // Layouts that are already open are only brought to view, not reloaded.
                        this.layoutManager.ShowLayoutDocument(item.FileName);
                    }
                }

                progressProvider.ChangeDescription(Properties.Resources.IDS_PROGRESS_OPEN_LC_STEP_TRIGGERS);
                progressProvider.Step(90);
                foreach (ITriggerRule item in this.triggerManager.StartTriggerRules)
                {
                    this.triggerManager.OpenTrigger(item.Name, TriggerType.StartTrigger);
                }

                foreach (ITriggerRule item in this.triggerManager.StopTriggerRules)
                {
                    this.triggerManager.OpenTrigger(item.Name, TriggerType.StopTrigger);
                }
            }
            catch (Exception ex)
            {
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message));
                this.isOpen = false;
            }

            // All exceptions are caught above, so the progress bar is always closed.
            progressProvider.CloseProgressbar();

            return this.isOpen;
        }

        /// <summary>
        /// This function show the configuration properties
        /// </summary>
        public void ShowPropertiesDialog()
        {
            System.Collections.Generic.List<ISignal> layoutSignals = this.LayoutManager.ConnectedSignals;

            System.Collections.Generic.List<ISignal> triggerSignals = this.triggerManager.ConnectedSignals;

            // The dialog shows the total number of signals connected to layouts and triggers
            // combined.
            int connectedSignals = layoutSignals.Count + triggerSignals.Count;

            VMLayoutConfigurationPropertiesDialog viewModel = new VMLayoutConfigurationPropertiesDialog(this.serializationHelper, this.projectManagerAdapter, this.messageWrapper, PropertiesDialogUsageType.ShowProperties);
            viewModel.DialogTitle = Properties.Resources.IDS_TITLE_CONFIGURATION_PROPERTIES;
            viewModel.Author = this.Author;
            viewModel.Comment = this.Comment;
            // The dialog's Name setter strips any directory and extension from the value.
            viewModel.Name = this.Name;
            viewModel.Downsampling = this.Downsampling;
            viewModel.SignalBufferSize = this.SignalBufferSize;
            viewModel.ConnectedSignals = connectedSignals;
            IMeasurement simulationMeasurement = this.measurementManager.SimulationMeasurements.FirstOrDefault();
            if (simulationMeasurement != null)
            {
                // The sampling rate is shown only when at least one simulation measurement exists.
                // Otherwise the dialog keeps its default.
                viewModel.SamplingRate = simulationMeasurement.SamplingPeriod;
            }

            if (BaseDialogViewer.ShowDialog(new LayoutConfigurationPropertiesDialog(viewModel)))
            {
                // Confirming the dialog always marks the configuration dirty, even when nothing
                // was changed.
                if (!this.Author.Equals(viewModel.Author))
                {
                    this.Author = viewModel.Author;
                }

                if (!this.Comment.Equals(viewModel.Comment))
                {
                    this.Comment = viewModel.Comment;
                }

                if (this.Downsampling != viewModel.Downsampling)
                {
                    // This goes through the setter, so zero or negative values from the dialog are
                    // dropped.
                    this.Downsampling = viewModel.Downsampling;
                }

                if (this.SignalBufferSize != viewModel.SignalBufferSize)
                {
                    // Values below 1000 are dropped by the setter. Accepted values also update the
                    // shared default and raise SignalBufferSizeChanged.
                    this.SignalBufferSize = viewModel.SignalBufferSize;
                }

                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Release allocated memory.
        /// </summary>
        public void Uninitialize()
        {
            // The managers are uninitialized before their references are cleared. The instance
            // must not be used afterwards.
            this.layoutManager.Uninitialize();
            this.measurementManager.Uninitialize();
            this.triggerManager.Uninitialize();
            this.layoutManager = null;
            this.messageWrapper = null;
            this.measurementManager = null;
            this.triggerManager = null;
            this.serializationHelper = null;
        }
    }
}
