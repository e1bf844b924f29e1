namespace torneTec.ModelDesk.PlotManager.GUI
{
    using System;
    using System.Windows.Input;
    using torneTec.Common;
    using torneTec.Common.HelpAccess;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using BaseFrameProvider = ModelDesk.BaseLibraries.FrameSupport.ServiceProviderAdapter;
    using torneTec.ModelDesk.BaseLibraries;

    /// <summary>
    /// Type of properties dialog.
    /// </summary>
    public enum PropertiesDialogUsageType{

        /// <summary>
        /// The dialog is used to create a new trigger or layout.
        /// </summary>
        CreateNew,

        /// <summary>
        /// The dialog is used to show the properties of trigger or layout.
        /// </summary>
        ShowProperties
    }

    /// <summary>
    /// Subclass of VMPropertiesDialogBase for layout configuration.
    /// </summary>
    public partial class VMLayoutConfigurationPropertiesDialog : VMPropertiesDialogBase
    {
        #region constructors and destructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serializationHelper">Reference to the serialization helper class.</param>
        /// <param name="projectManagerAdapter">Reference to the project manager adapter.</param>
        /// <param name="messageWrapper">Reference to message wrapper.</param>
        /// <param name="dialogUsageType">Type of usage (create new or show properties).</param>
        public VMLayoutConfigurationPropertiesDialog(ISerializationHelper serializationHelper, IMDLDProjectManagerAdapter projectManagerAdapter, IMessageWrapperExt messageWrapper, PropertiesDialogUsageType dialogUsageType) :
            base(serializationHelper, projectManagerAdapter, messageWrapper, dialogUsageType)
        {
            // Initial values. When layout configuration properties dialog is triggered this initial values will be overwritten by the existing layout configuration.
            downsampling = 1L;
            // Must match the value used by the reset command and lie inside the setter range of
            // 1000 to int.MaxValue.
            signalBufferSize = 1000000L;
            samplingRate = 0.001;

            // Register commands
            this.resetDownsamplingToDefaultCommand = new BaseLibraries.Controls.ICommandImpl(this.ExecuteResetDownsamplingToDefault);
            this.resetSignalBufferSizeToDefaultCommand = new BaseLibraries.Controls.ICommandImpl(this.ExecuteResetSignalBufferSizeToDefault);

            // Get the RAM size of computer
            var computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            // TotalPhysicalMemory is in bytes; dividing twice by 1024 gives whole MiB, for example
            // 17179869184 bytes becomes 16384.
            var availableMemory = computerInfo.TotalPhysicalMemory;
            availableMemoryMebiByte = availableMemory / 1024 / 1024;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Access to the downsampling value.
        /// </summary>
        public long Downsampling
        {
            get
            {
                return this.downsampling;
            }
            set
            {
                // Avoid unreasonable values and negative values caused by overflow
                if ((value < 1L) || (value > int.MaxValue))
                {
                    return;
                }

                this.downsampling = value;
                this.FirePropertyChangedEvent("Downsampling");
                // Record duration depends on downsampling, so its binding must be refreshed here
                // too.
                this.FirePropertyChangedEvent("DisplayMaximumRecordDuration");
            }
        }

        /// <summary>
        /// Access to the signal buffer size value.
        /// </summary>
        public long SignalBufferSize
        {
            get
            {
                return this.signalBufferSize;
            }
            set
            {
                // Avoid unreasonable values and negative values caused by overflow
                if ((value < 1000L) || (value > int.MaxValue))
                {
                    return;
                }

                this.signalBufferSize = value;
                this.FirePropertyChangedEvent("SignalBufferSize");
                this.FirePropertyChangedEvent("DisplayMaximumRecordDuration");
                // Memory figures and the warning depend on buffer size and must be refreshed
                // together.
                this.FirePropertyChangedEvent("DisplayMemoryConsumption");
                this.FirePropertyChangedEvent("IsMemoryConsumptionWarningVisible");
            }
        }

        /// <summary>
        /// Access to the number of connected signals.
        /// </summary>
        public int ConnectedSignals
        {
            get
            {
                return this.connectedSignals;
            }
            set
            {
                // No range check here; a negative count gives a negative memory estimate.
                this.connectedSignals = value;
                this.FirePropertyChangedEvent("ConnectedSignals");
                this.FirePropertyChangedEvent("DisplayMemoryConsumption");
                this.FirePropertyChangedEvent("IsMemoryConsumptionWarningVisible");
            }
        }

        /// <summary>
        /// The command to reset the downsampling value to its default value.
        /// </summary>
        public ICommand ResetDownsamplingToDefaultCommand
        {
            get
            {
                return this.resetDownsamplingToDefaultCommand;
            }
        }

        /// <summary>
        /// The command to reset the signal buffer size to its default value.
        /// </summary>
        public ICommand ResetSignalBufferSizeToDefaultCommand
        {
            get
            {
                return this.resetSignalBufferSizeToDefaultCommand;
            }
        }

        /// <summary>
        /// Access to the sampling rate value.
        /// </summary>
        public double SamplingRate
        {
            get
            {
                return this.samplingRate;
            }
            set
            {
                this.samplingRate = value;
                this.FirePropertyChangedEvent("SamplingRate");
                // Both displays are computed from the sampling rate.
                this.FirePropertyChangedEvent("DisplaySamplingRate");
                this.FirePropertyChangedEvent("DisplayMaximumRecordDuration");
            }
        }

        /// <summary>
        /// Display the maximum record duration value.
        /// </summary>
        public string DisplayMaximumRecordDuration
        {
            get
            {
                // Duration is buffer size times downsampling times sample period; with 1000000, 1
                // and 0.001 that is "1000 s". The product is computed in double, so it does not
                // overflow.
                return (this.signalBufferSize * this.downsampling * this.samplingRate).ToString("0") + " s";
            }
        }

        /// <summary>
        /// Display the memory consumption.
        /// </summary>
        public string DisplayMemoryConsumption
        {
            get
            {
                // The factor is the number of bytes per value, giving 8 bytes per
                // sample.
                double bytesPerValue = 8.0;
                double bytesPerMebiByte = 1024 * 1024; // 1 MiB = 1024 * 1024 bytes
                // Example: 10 signals with a buffer of 1000000 give 80000000, which divided by
                // 1048576 is about 76, shown as "~76 MB".
                double maximumBytes = (bytesPerValue * this.connectedSignals) * this.signalBufferSize;
                // The getter caches the result in memoryMebiByte, and
                // IsMemoryConsumptionWarningVisible reads that cached value, so the warning
                // reflects this display only after it has been read.
                this.memoryMebiByte = maximumBytes / bytesPerMebiByte;
                return "~" + this.memoryMebiByte.ToString("0") + " MB";
            }
        }

        /// <summary>
        /// Display the sampling rate in seconds.
        /// </summary>
        public string DisplaySamplingRate
        {
            get
            {
                return this.samplingRate.ToString() + " s";
            }
        }

        /// <summary>
        /// Gets a value indicating whether memory consumption warning icon is visible.
        /// </summary>
        public bool IsMemoryConsumptionWarningVisible
        {
            get
            {
                // The warning compares against total physical RAM, not free memory.
                if (this.memoryMebiByte > this.availableMemoryMebiByte)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region events
        /// <summary>
        /// The Close event that gets triggered by the dialog.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Close;
        #endregion

        #region protected methods
        /// <summary>
        /// Disposing the ressources.
        /// </summary>
        /// <param name="disposing">Flag that signs if the object gets disposed explicitly.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method that gets call by ViewModel and display the appropriate help topic.
        /// </summary>
        /// <param name="parameter">Underlying data object of the current layout configuration, trigger or layout.</param>
        protected override void ExecuteHelp(object parameter)
        {
            switch (this.DialogUsageType)
            {
                // Triggered by new context menu.
                case PropertiesDialogUsageType.CreateNew:
                    // Help ids differ between create and properties usage; any other usage type
                    // shows no help.
                    BaseFrameProvider.HelpManager.DisplayHelp(string.Empty, 29060, HelpCommands.HelpContext, 0);
                    break;
                // Triggered by properties context menu.
                case PropertiesDialogUsageType.ShowProperties:
                    BaseFrameProvider.HelpManager.DisplayHelp(string.Empty, 29061, HelpCommands.HelpContext, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reset the downsampling value to its default value.
        /// </summary>
        /// <param name="parameter">An optional parameter which is defined in xaml.</param>
        private void ExecuteResetDownsamplingToDefault(object parameter)
        {
            this.Downsampling = 1L;
        }

        /// <summary>
        /// Reset the signal buffer size value to its default value.
        /// </summary>
        /// <param name="parameter">An optional parameter which is defined in xaml.</param>
        private void ExecuteResetSignalBufferSizeToDefault(object parameter)
        {
            this.SignalBufferSize = 1000000L;
        }

        /// <summary>
        /// Check the entered data of the layout configuration and close the dialog.
        /// </summary>
        /// <param name="parameter">An optional parameter which is defined in xaml.</param>
        protected override void ExecuteSave(object parameter)
        {
            // Check the entered data.
            bool valid = false;

            switch (this.DialogUsageType)
            {
                // Triggered by new context menu.
                case PropertiesDialogUsageType.CreateNew:
                    // Only new layout configurations are checked for name and file collisions;
                    // editing existing properties always passes.
                    valid = this.CheckFile(FileTypes.LayoutConfiguration, this.Name, ".xml", Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION);
                    break;
                // Triggered by properties context menu.
                case PropertiesDialogUsageType.ShowProperties:
                    valid = true;
                    break;
            }

            // Close is raised only on success, so an invalid name keeps the dialog open.
            if (valid)
            {
                // Close the dialog.
                this.Close?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }

    /// <summary>
    /// Subclass of VMPropertiesDialogBase for layout and trigger configuration.
    /// </summary>
    public partial class VMPropertiesDialog : VMPropertiesDialogBase
    {
        #region constructors and destructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serializationHelper">Reference to the serialization helper class.</param>
        /// <param name="projectManagerAdapter">Reference to the project manager adapter.</param>
        /// <param name="messageWrapper">Reference to message wrapper.</param>
        /// <param name="dialogUsageType">Type of usage (create new or show properties).</param>
        /// <param name="fileType">Type of the file (layouts, start or stop trigger)</param>
        public VMPropertiesDialog(ISerializationHelper serializationHelper, IMDLDProjectManagerAdapter projectManagerAdapter, IMessageWrapperExt messageWrapper, PropertiesDialogUsageType dialogUsageType, FileTypes fileType) :
            base(serializationHelper, projectManagerAdapter, messageWrapper, dialogUsageType)
        {
            // These assignments are overwritten just below; the constructor argument wins.
            this.fileType = FileTypes.Unknown;
            this.displayName = string.Empty;

            this.fileType = fileType;
            // This must run after fileType is assigned, since the labels and title depend on it.
            this.SetControlProperties();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Access to the property  DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                this.displayName = value;
                this.FirePropertyChangedEvent("DisplayName");
            }
        }
        #endregion

        #region events
        /// <summary>
        /// The Close event that gets triggered by the dialog.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Close;
        #endregion

        #region protected methods
        /// <summary>
        /// Disposing the ressources.
        /// </summary>
        /// <param name="disposing">Flag that signs if the object gets disposed explicitly.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method that gets call by ViewModel and display the appropriate help topic.
        /// </summary>
        /// <param name="parameter">Underlying data object of the current layout configuration, trigger or layout.</param>
        protected override void ExecuteHelp(object parameter)
        {
            // An unknown file type leaves helpId at 0, which is still passed to DisplayHelp.
            var helpId = 0;
            switch (this.fileType)
            {
                // Show the appropriate topic for layout properties.
                case FileTypes.Layout:
                    helpId = 29062;
                    break;

                // Show the appropriate topic for trigger properties.
                case FileTypes.StartTrigger:
                    switch (this.DialogUsageType)
                    {
                        // Triggered by new context menu.
                        case PropertiesDialogUsageType.CreateNew:
                            helpId = 29063;
                            break;
                        // Triggered by properties context menu.
                        case PropertiesDialogUsageType.ShowProperties:
                            helpId = 29064;
                            break;
                        default:
                            break;
                    }

                    break;
                case FileTypes.StopTrigger:
                    switch (this.DialogUsageType)
                    {
                        // Triggered by new context menu.
                        case PropertiesDialogUsageType.CreateNew:
                            helpId = 29065;
                            break;
                        // Triggered by properties context menu.
                        case PropertiesDialogUsageType.ShowProperties:
                            // The stop trigger properties view uses the same help topic as the
                            // start trigger properties view.
                            helpId = 29064;
                            break;
                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }

            BaseFrameProvider.HelpManager.DisplayHelp(string.Empty, helpId, HelpCommands.HelpContext, 0);
        }

        /// <summary>
        /// Check the entered data of the trigger or layout and close the dialog.
        /// </summary>
        /// <param name="parameter">An optional parameter which is defined in xaml.</param>
        protected override void ExecuteSave(object parameter)
        {
            // Check the entered data.
            bool valid = false;

            switch (this.DialogUsageType)
            {
                // Triggered by new context menu.
                case PropertiesDialogUsageType.CreateNew:
                    string name = this.Name;
                    string fileExtension = string.Empty;
                    string fileTypeReadable = string.Empty;
                    // Unknown file types keep an empty extension and the Unknown type, which are
                    // still passed to CheckFile.
                    FileTypes fileType = FileTypes.Unknown;

                    switch (this.fileType)
                    {
                        case FileTypes.Layout:
                            // Layouts are stored as .lay files while both trigger kinds are stored
                            // as .xml.
                            fileExtension = ".lay";
                            fileTypeReadable = Properties.Resources.IDS_USER_TYPE_LAYOUT;
                            fileType = FileTypes.Layout;
                            break;
                        case FileTypes.StartTrigger:
                            fileExtension = ".xml";
                            fileTypeReadable = Properties.Resources.IDS_USER_TYPE_START_TRIGGER;
                            fileType = FileTypes.StartTrigger;
                            break;
                        case FileTypes.StopTrigger:
                            fileExtension = ".xml";
                            fileTypeReadable = Properties.Resources.IDS_USER_TYPE_STOP_TRIGGER;
                            fileType = FileTypes.StopTrigger;
                            break;
                        default:
                            break;
                    }

                    valid = this.CheckFile(fileType, name, fileExtension, fileTypeReadable);
                    break;
                // Triggered by properties context menu.
                case PropertiesDialogUsageType.ShowProperties:
                    valid = true;
                    break;
            }

            if (valid)
            {
                // Close the dialog.
                this.Close?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sets the displayed texts of the controls depending on the file type and usage type
        /// - add new layout file
        /// - show properties of layout file
        /// - add new trigger file
        /// - show properties of trigger file
        /// </summary>
        private void SetControlProperties()
        {
            switch (this.DialogUsageType)
            {
                case PropertiesDialogUsageType.CreateNew:
                    switch (this.fileType)
                    {
                        case FileTypes.Layout:
                            this.DisplayName = Properties.Resources.IDS_LBL_LAYOUTNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_NEW_LAYOUT;
                            break;
                        case FileTypes.StartTrigger:
                            this.DisplayName = Properties.Resources.IDS_LBL_START_TRIGGERNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_NEW_START_TRIGGER;
                            break;
                        case FileTypes.StopTrigger:
                            this.DisplayName = Properties.Resources.IDS_LBL_STOP_TRIGGERNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_NEW_STOP_TRIGGER;
                            break;
                        default:
                            break;
                    }

                    break;
                case PropertiesDialogUsageType.ShowProperties:
                    switch (this.fileType)
                    {
                        case FileTypes.Layout:
                            this.DisplayName = Properties.Resources.IDS_LBL_LAYOUTNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_LAYOUT_PROPERTIES;
                            break;
                        case FileTypes.StartTrigger:
                            this.DisplayName = Properties.Resources.IDS_LBL_START_TRIGGERNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_TRIGGER_PROPERTIES;
                            break;
                        case FileTypes.StopTrigger:
                            this.DisplayName = Properties.Resources.IDS_LBL_STOP_TRIGGERNAME;
                            this.DialogTitle = Properties.Resources.IDS_TITLE_TRIGGER_PROPERTIES;
                            break;
                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }

            // This applies in both usage types, so layouts never allow editing author or comment.
            if (this.fileType == FileTypes.Layout)
            {
                // Author and Comment are not editable for Layout configuration properties
                this.IsAuthorEditable = false;
                this.IsCommentEditable = false;
            }
        }
        #endregion
    }
}
