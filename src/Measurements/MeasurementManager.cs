using torneTec.Common.MessageHandler;
using torneTec.Common.VariableAccessLib;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManager.Utils;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ValueStoreKernelLib3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    public partial class MeasurementManager : IMeasurementManager, IDisposable
    {
        #region Fields

        private ISignalSelector signalSelectorView = null;
        private ISerializationHelper serializationHelper = null;
        private IMessageWrapperExt messageWrapper = null;
        private List<IMeasurement> measurements = null;
        private ILayoutConfigurationManager layoutConfigurationManager = null;
        private IRestrictedFileDialogProvider restrictedFileDialogProvider = null;
        private IMDLDParametrizationAdapter parametrizationAdapter = null;
        private ISimulationController simulationController = null;
        private IDataAcquisitionManager dataAcquisitionManager = null;

        /// <summary>
        /// A value of -1 means no plotting start time has been taken yet. OnBeginPlotting resets it
        /// to -1, and the first submitted batch then replaces it with its first time stamp. All
        /// later time stamps are stored relative to that value.
        /// </summary>
        private double plottingStartTimeStamp = -1;
        #endregion

        #region Events

        public event DsCVariableAccessEventHandler OnValueChanged = null;
        public event DsCVariableAccessEventHandler OnDataTransmissionCompleted = null;
        public event NotifySignalChangedHandler OnSignalAdded = null;
        public event NotifySignalChangedHandler OnSignalRemoved = null;
        public event EventHandler<ISaveResultsEventArgs> OnBeforeSave;

        #endregion

        #region Constructor

        public MeasurementManager(IMDLDProjectManagerAdapter mdldProjectManagerAdapter, ISignalSelector signalSelectorView, ISerializationHelper serializationHelper, IMessageWrapperExt messageWrapper,
                                                                        IRestrictedFileDialogProvider restrictedFileDialogProvider, IMDLDParametrizationAdapter parametrizationAdapter)
        {
            projectManagerAdapter = mdldProjectManagerAdapter;
            this.signalSelectorView = signalSelectorView;
            this.serializationHelper = serializationHelper;
            this.messageWrapper = messageWrapper;
            measurements = new List<IMeasurement>();


            this.restrictedFileDialogProvider = restrictedFileDialogProvider;
            this.parametrizationAdapter = parametrizationAdapter;
        }

        #endregion

        #region Properties

        public IList<IMeasurement> SimulationMeasurements
        {
            get
            {
                // Returns a filtered copy, so adding to or removing from the result does not
                // change the managed list.
                return measurements.Where(x => x.MeasurementType == MeasurementType.Simulation).ToList();
            }
        }

        public List<string> AvailableMeasurementDocuments
        {
            get
            {
                List<string> measurementDocNames = new List<string>();
                foreach (var availableDocEntry in projectManagerAdapter.GetAvailableObjects(ScopeType.Experiment, ExperimentContentType.PlotProject))
                {
                    string mdbMappedFileName = serializationHelper.FileNameWithExtension(availableDocEntry.ToString(), FileTypes.Measurement, false);
                    measurementDocNames.Add(mdbMappedFileName);
                }
                return measurementDocNames;
            }
        }

        public List<IMeasurement> MeasurementDocuments
        {
            get { return measurements; }
            set { measurements = value; }
        }

        public ILayoutConfigurationManager LayoutConfigurationManager
        {
            set
            {
                if (value != null)
                {
                    layoutConfigurationManager = value;
                }
            }
        }

        public IDataAcquisitionManager DataAcquisitionManager
        {
            get { return dataAcquisitionManager; }
            set
            {
                if (value != null)
                {
                    dataAcquisitionManager = value;
                    // Each assignment of a non-null manager subscribes again. Uninitialize only
                    // detaches from the manager held at that time.
                    dataAcquisitionManager.DAQStateChanged += OnDAQStateChanged;
                }
            }
        }

        #endregion

        #region Methods

        #region IMeasurementManager Implementation

        #region Events

        public event MeasurementHandler MeasurementAdded;

        public event MeasurementHandler MeasurementRemoved;



        #endregion

        #region Measurement Management

        public bool ActivateRecordedMeasurementFromPool()
        {
            bool activationSuccessful = false;
            if (projectManagerAdapter != null)
            {
                // Path.GetFileName returns null for a null path, so a cancelled dialog falls
                // through with nothing done.
                string selectedFileName = Path.GetFileName(restrictedFileDialogProvider.OpenRestrictedFileDialog(FileTypes.Measurement));
                if (selectedFileName != null)
                {
                    if (projectManagerAdapter.IsFileInPoolMissing(selectedFileName, FileTypes.Measurement))
                    {
                        messageWrapper.Submit(new IDS_FILE_IS_MISSING_IN_POOL());
                    }
                    else
                    {
                        if (!IsRecordedMeasurementActive(selectedFileName))
                        {
                            activationSuccessful = ActivateRecordedMeasurement(selectedFileName);
                            if (activationSuccessful)
                            {
                                OpenRecordedMeasurement(selectedFileName);
                            }
                        }
                    }
                }
            }

            return activationSuccessful;
        }

        public IMeasurement AddNewRecordedMeasurement(string fileName, MeasurementType measurementType)
        {
            if (MeasurementType.Recorded == measurementType)
            {
                IMeasurement measurement = new Measurement(fileName, measurementType, serializationHelper, messageWrapper);
                measurement.OnSignalAdded += OnSignalAddedEventSink;
                measurement.OnSignalRemoved += OnSignalRemovedEventSink;
                // The steps short-circuit in this order: register the file in the project, link it
                // to the active layout, then open it. A failed step skips the rest, and null is
                // returned even if earlier steps already took effect. On success the measurement
                // that activating listed and opening opened is returned.
                bool addSuccessful = AddMeasurementToProject(measurement)
                    && ActivateRecordedMeasurement(fileName)
                    && OpenRecordedMeasurement(fileName);
                if (addSuccessful && GetRecordedMeasurementByFileName(fileName, out measurement))
                {
                    return measurement;
                }
            }
            return null;
        }

        public bool IsRecordedMeasurementOpen(string fileName)
        {
            bool isOpen = false;
            IMeasurement measurement = null;

            if (this.GetRecordedMeasurementByFileName(fileName, out measurement))
            {
                isOpen = measurement.IsOpen;
            }

            return isOpen;
        }

        #endregion

        #region Signal Management

        /// <summary>
        /// Returns a signal identified by the provided variable information.
        /// </summary>
        /// <param name="variableInfo">Uniquely identifies the requested signal.</param>
        /// <returns>The resolved signal. Null if resolution of the signal failed.</returns>
        public ISignal GetSignal(IVaVariableInfo variableInfo)
        {
            ISignal signal = null;

            if (variableInfo != null)
            {
                if (variableInfo is DsCRecordedVariableInfo)
                {
                    signal = this.GetRecordedSignal(variableInfo.UniqueName);
                }
                else
                {
                    signal = this.GetSignal(variableInfo.VariablePath, variableInfo.UniqueName);
                }
            }

            return signal;
        }

        /// <summary>
        /// Returns a signal available in a recorded measurement.
        /// </summary>
        /// <param name="signalFullPath">Full path of the signal in the measurement.</param>
        /// <returns>The resolved signal or null if the signal couldn't be resolved.</returns>
        public ISignal GetRecordedSignal(string signalFullPath)
        {
            ISignal signal = null;

            foreach (IMeasurement measurement in measurements)
            {
                if (measurement.MeasurementType == MeasurementType.Recorded)
                {
                    signal = measurement.FindSignal(signalFullPath, SignalType.ModelNamespace);
                    if (signal != null)
                    {
                        break;
                    }
                }
            }

            return signal;
        }

        /// <summary>
        /// Returns a signal identified by its variable name and plot collector name.
        /// </summary>
        /// <param name="plotCollector">The name of a plot collector (aka measurement).</param>
        /// <param name="signalFullPath">Full path of the signal.</param>
        /// <returns>The resolved signal or null if the signal couldn't be resolved.</returns>
        public ISignal GetSignalByPlotCollectorName(string plotCollector, string signalFullPath)
        {
            ISignal signal = null;
            Dictionary<IMeasurement, ISignal> resolvedSignals = new Dictionary<IMeasurement, ISignal>();

            // SimulationMeasurements builds a new list on each access, so this loop works on a
            // snapshot.
            foreach (IMeasurement measurement in SimulationMeasurements)
            {
                if (measurement.Name == plotCollector)
                {
                    ISignal foundSignal = measurement.FindSignal(signalFullPath, SignalType.ModelNamespace);
                    if (foundSignal != null)
                    {
                        resolvedSignals.Add(measurement, foundSignal);
                    }
                }
            }

            // A signal found in exactly one simulation measurement of that name is returned. If it
            // is found in more than one, the ambiguity is reported with each measurement's name
            // and base trace path, and null is returned.
            if (resolvedSignals.Count == 1)
            {
                signal = resolvedSignals.Values.ElementAt(0);
            }
            else if (resolvedSignals.Count > 1)
            {
                string availableMeasurements = string.Empty;
                foreach (IMeasurement availableMeasurementEntry in resolvedSignals.Keys)
                {
                    availableMeasurements += availableMeasurementEntry.Name + ": " + availableMeasurementEntry.BaseTracePath + Environment.NewLine;
                }

                this.messageWrapper.Submit(new IDS_TRIGGER_SIGNAL_DUPLICATE(signalFullPath, availableMeasurements));
            }

            resolvedSignals.Clear(); resolvedSignals = null;

            return signal;
        }
        public ISignal GetSignal(string basePath, string signalFullPath)
        {
            ISignal signal = null;

            IMeasurement measurement = this.GetMeasurementByRTPath(basePath);

            if (measurement != null)
            {
                signal = measurement.FindSignal(signalFullPath, SignalType.ModelNamespace);
            }

            return signal;
        }

        public string CreateVariableName(string measurementName, string signalPath)
        {
            return measurementName + " : " + signalPath;
        }

        public IVaVariableInfo RepairVariableInfo(IVaVariableInfo variableInfoInput)
        {
            IVaVariableInfo variableInfo = null;

            if (variableInfoInput != null)
            {
                if (string.IsNullOrEmpty(variableInfoInput.VariablePath))
                {
                    ISignal signal = null;

                    signal = this.GetRecordedSignal(variableInfoInput.UniqueName);
                    if (signal != null)
                    {
                        variableInfo = new DsCRecordedVariableInfo(variableInfoInput);
                    }

                    if (signal == null)
                    {
                        IEnumerable<IMeasurement> availableMeasurements = SimulationMeasurements;
                        foreach (IMeasurement measurementEntry in availableMeasurements)
                        {
                            signal = this.GetSignal(measurementEntry.BaseTracePath, variableInfoInput.UniqueName);
                            if (signal != null)
                            {
                                variableInfo = new DsCVariableInfo(variableInfoInput, measurementEntry.BaseTracePath, this.CreateVariableName(measurementEntry.NameWithInstanceNumber, variableInfoInput.UniqueName));
                                break;
                            }
                        }
                    }
                }
                else
                {
                    variableInfo = variableInfoInput;
                }
            }

            return variableInfo;
        }

        /// <summary>
        /// Returns a measurement for its ID.
        /// </summary>
        /// <param name="measurementID">The measurement's ModelDesk measurement ID.</param>
        /// <returns>The resolved measurement or null if the measurement couldn't be resolved.</returns>
        public IMeasurement GetMeasurementByID(Guid measurementID)
        {
            return measurements.FirstOrDefault(measurement => measurement.MeasurementID == measurementID);
        }

        /// <summary>
        /// Returns a measurement for its RT path.
        /// </summary>
        /// <param name="measurementRTPath">The measurement's base trace path.</param>
        /// <returns>The resolved measurement or null if the measurement cound't be resolved.</returns>
        public IMeasurement GetMeasurementByRTPath(string measurementRTPath)
        {
            IMeasurement measurementMatch = null;

            List<IMeasurement> measurementCandidates = new List<IMeasurement>();

            // try to resolve base trace path
            foreach (IMeasurement measurement in measurements)
            {
                // Comparing paths without the model name lets a measurement be found even when the
                // model name part differs.
                if (RtPathWithoutModelName(measurement.BaseTracePath) == RtPathWithoutModelName(measurementRTPath))
                {
                    measurementCandidates.Add(measurement);
                }
            }

            if (measurementCandidates.Count == 1)
            {
                measurementMatch = measurementCandidates[0];
            }
            else if (measurementCandidates.Count > 1)
            {
                // Several measurements may map to the same base trace path. Return the exact match.
                foreach (var measurement in measurementCandidates)
                {
                    if (measurement.BaseTracePath == measurementRTPath)
                    {
                        measurementMatch = measurement;
                        break;
                    }
                }
            }

            return measurementMatch;
        }

        /// <summary>
        /// Returns a measurement for its content ID.
        /// </summary>
        /// <param name="contentID">The measurmente's content ID.</param>
        /// <returns>The resolved measurement or null if the measurement couldn't be resolved.</returns>
        public IMeasurement GetMeasurementByContentID(UInt32 contentID)
        {
            return measurements.FirstOrDefault(measurement => measurement.GetContentIDAsUInt32() == contentID);
        }

        #endregion

        /// <summary>
        /// Loads measurement. Searches for a ModelDesk document via the standard import mechanism and deserializes it
        /// </summary>
        /// <param name="fileName">File name only without extension or absolute/relative path.</param>
        /// <returns>True if the recorded measurement could be activated, otherwise false.</returns>
        public bool ActivateRecordedMeasurement(string fileName)
        {
            bool retVal = false;
            bool alreadyActivated = false;

            // Requires LayoutConfigurationManager to have been set; it is dereferenced without a
            // null check. A null file name or no active layout fails and reports a reference
            // failure.
            if (fileName != null && layoutConfigurationManager.ActiveLayoutConfiguration != null)
            {
                // An already active measurement counts as success and is not added twice.
                if (IsRecordedMeasurementActive(fileName))
                {
                    alreadyActivated = true;
                    retVal = true;
                }
                else
                {
                    // Construct relative file path
                    string relativeFilePath = serializationHelper.GenerateRelativeFilePath(FileTypes.Measurement, fileName, null);
                    // The sublink goes under "<layout name>/<pool measurement folder>". Only when
                    // linking succeeds is the measurement created, added and the layout marked
                    // dirty.
                    if (projectManagerAdapter.AddSubLink(layoutConfigurationManager.ActiveLayoutConfiguration.Name + @"/" + Resources.IDS_DIR_POOL_MEASUREMENT, relativeFilePath))
                    {
                        Measurement measurement = new Measurement(fileName, MeasurementType.Recorded, serializationHelper, messageWrapper);
                        if (measurement != null)
                        {
                            measurements.Add(measurement);
                            retVal = true;
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                        }
                    }
                }
            }
            if (!retVal)
            {
                if (!alreadyActivated)
                { // don't report the activation failure if the measurement is already activated
                    messageWrapper.Submit(new IDS_REFERENCE_FAILED(Resources.IDS_USER_TYPE_MEASUREMENT, fileName));
                }
            }
            else
            {
                messageWrapper.Submit(new IDS_REFERENCE_SUCCESSFUL(Resources.IDS_USER_TYPE_MEASUREMENT, fileName));
            }
            return retVal;
        }

        /// <summary>
        /// Recorded Measurements will be added to the Project but not activated in the layout configuration
        /// </summary>
        /// <param name="fileName">File name only without extension or absolute/relative path.</param>
        /// <returns>True if the measurement could be deserialized otherwise false.</returns>
        public bool DeserializeRecordedMeasurementWithoutActivation(string fileName)
        {
            bool retVal = false;

            if (fileName != null)
            {
                IMeasurement measurement = null;
                // A measurement is created only when none with this name is listed. Deserialize
                // then runs on whichever instance the lookup finds, the new one or the existing
                // one.
                if (!IsRecordedMeasurementActive(fileName))
                {
                    measurement = new Measurement(fileName, MeasurementType.Recorded, serializationHelper, messageWrapper);
                    if (measurement != null)
                    {
                        measurements.Add(measurement);
                    }
                }

                measurement = null;
                if (GetRecordedMeasurementByFileName(fileName, out measurement))
                {
                    retVal = measurement.Deserialize();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Closes the recorded measurement.
        /// </summary>
        /// <param name="fileName">File name of the recorded measurement document.</param>
        /// <param name="options">Controls how the recorded measurement shall be closed.</param>
        /// <returns>True if the recorded measurement could closed otherwise false.</returns>
        public bool CloseRecordedMeasurement(string fileName, CloseOptions options)
        {
            IMeasurement measurement = null;
            if (!GetRecordedMeasurementByFileName(fileName, out measurement))
            {
                return false;
            }

            return CloseMeasurement(measurement, options);
        }

        /// <summary>
        /// Closes a (recorded) measurement.
        /// </summary>
        /// <param name="measurement">The measurement that shall be closed.</param>
        /// <param name="options">Controls how the measurement shall be closed.</param>
        /// <param name="verbose">Controls if additional messages shall be reported to the application. Defaults to true.</param>
        /// <returns>True if the measurement could closed otherwise false.</returns>
        public bool CloseMeasurement(IMeasurement measurement, CloseOptions options, bool verbose = true)
        {
            if (measurement == null)
            {
                return false;
            }

            bool retVal = false;
            if (verbose)
            {
                messageWrapper.OpenMessageGroup(new IDS_MEASUREMENT_CLOSING(measurement.Name));
            }
            try
            {
                // Handlers are detached before Close, so no signal events arrive from a
                // measurement that is being closed.
                measurement.OnSignalAdded -= OnSignalAddedEventSink;
                measurement.OnSignalRemoved -= OnSignalRemovedEventSink;

                retVal = measurement.Close(options);
                if (retVal)
                {
                    signalSelectorView?.Remove(measurement);
                    if (MeasurementRemoved != null)
                    {
                        MeasurementRemoved(measurement);
                    }
                }
            }
            catch (Exception e)
            {
                if (verbose)
                {
                    // Exceptions are reported only in verbose mode. The finally block below still
                    // reports success or failure and closes the message group opened above.
                    messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                }
            }
            finally
            {
                if (verbose)
                {
                    if (retVal)
                    {
                        messageWrapper.Submit(new IDS_MEASUREMENT_CLOSED(measurement.Name));
                    }
                    else
                    {
                        messageWrapper.Submit(new IDS_MEASUREMENT_CLOSED_FAILED(measurement.Name));
                    }
                    messageWrapper.CloseLastMessageGroup();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Opens a recorded measurement. Must be closed before the document can be released!
        /// </summary>
        /// <param name="fileName">File name of the recorded measurement document.</param>
        /// <returns>True if the recorded measurement could be opend otherwise false.</returns>
        public bool OpenRecordedMeasurement(string fileName)
        {
            IMeasurement measurement = null;
            if (!GetRecordedMeasurementByFileName(fileName, out measurement))
            {
                return false;
            }

            return OpenMeasurement(measurement);
        }

        /// <summary>
        /// Opens a (recorded) measurement.
        /// </summary>
        /// <param name="measurement">The measurement that shall be opened.</param>
        /// <returns>True if the measurement could be opened otherwise false.</returns>
        public bool OpenMeasurement(IMeasurement measurement)
        {

            if (measurement == null)
            {
                return false;
            }

            messageWrapper.OpenMessageGroup(new IDS_MEASUREMENT_OPENING(measurement.Name));
            bool retVal = false;

            try
            {
                // The handlers are attached and MeasurementAdded is raised only after a successful
                // open. The message group is always closed in finally.
                if (measurement.Open())
                {
                    signalSelectorView?.New(measurement);

                    retVal = true;
                    measurement.OnSignalAdded += OnSignalAddedEventSink;
                    measurement.OnSignalRemoved += OnSignalRemovedEventSink;
                    if (MeasurementAdded != null)
                    {
                        MeasurementAdded(measurement);
                    }
                }
            }
            catch (Exception e)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
            }
            finally
            {
                if (retVal)
                {
                    messageWrapper.Submit(new IDS_MEASUREMENT_OPENED(measurement.Name));
                }
                else
                {
                    messageWrapper.Submit(new IDS_MEASUREMENT_OPENED_FAILD(measurement.Name));
                }
                messageWrapper.CloseLastMessageGroup();
            }

            return retVal;
        }

        public bool OpenRecordedMeasurementFromAutomation(string fileName)
        {
            // Only documents present in the experiment pool can be opened. Activation is skipped
            // when the measurement is already listed.
            if (this.AvailableMeasurementDocuments.Contains(fileName))
            {
                if (!IsRecordedMeasurementActive(fileName))
                {
                    ActivateRecordedMeasurement(fileName);
                }
                return OpenRecordedMeasurement(fileName);
            }
            return false;
        }

        /// <summary>
        /// Searches for a simulation measurement. If none was found the default ModelStructure model.xml is imported via the IModelStructureInterface
        /// </summary>
        public void InitializeSimulationMeasurements()
        {
            // Import happens only when no simulation measurement is present, so repeated calls do
            // not duplicate them.
            if (SimulationMeasurements.Count == 0)
            {
                IModelStructure modelStructure = FactoryManager.Instance.GetFactory<IModelStructureFactory>().Create(parametrizationAdapter.ModelStructureFilePath,
                    this.parametrizationAdapter.ModelTopologyType, this.messageWrapper, this.serializationHelper);

                if (modelStructure.Open())
                {
                    // Simulation measurements are inserted at the front, ahead of recorded ones.
                    measurements.InsertRange(0, modelStructure.GetSimulationMeasurements());
                }
                else
                {
                    messageWrapper.Submit(new IDS_MEASUREMENT_SIM_MODEL_STRUCT_OPEN_FAILED());
                }
            }
        }

        /// <summary>
        /// Serializes all current recorded values into a new file with the given name.
        /// If no file is available in the files collection a new one will be created.
        /// </summary>
        public void SaveRecordedMeasurement()
        {
            bool overwriteExisting = false;

            ChooseSignalDialog chooseSignalDialog = new ChooseSignalDialog(null, this);

            if (chooseSignalDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string absoluteFileName = restrictedFileDialogProvider.SaveRestrictedFileDialog(FileTypes.Measurement);
                // Computed before the null check, which Path.GetFileName tolerates for null input.
                string relativeFileName = Path.GetFileName(absoluteFileName);

                if (absoluteFileName != null)
                {
                    FileInfo fileInfo = new FileInfo(absoluteFileName);

                    bool proceed = false;
                    if (!File.Exists(absoluteFileName))
                    {
                        proceed = true;
                    }
                    else
                    {
                        // The overwrite question is asked only when the file already exists. Any
                        // answer other than Yes cancels the save.
                        object userDecision = messageWrapper.Submit(new IDS_MEASUREMENT_CREATE_OVERWRITE(fileInfo.Name));
                        if (DialogResultCode.Yes == (DialogResultCode)userDecision)
                        {
                            proceed = true;
                            overwriteExisting = true;
                        }
                    }

                    if (proceed)
                    {
                        try
                        {
                            // The name and existence checks submit their own message first where
                            // they have one.
                            SaveRecordedMeasurement(relativeFileName, overwriteExisting, chooseSignalDialog.CheckedSignals);
                        }
                        catch (Exception e)
                        {
                            messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes all current recorded values into a new file with the given name.
        /// If no file is available in the files collection a new one will be created.
        /// </summary>
        /// <param name="fileName">File name of the new file.</param>
        public void SaveRecordedMeasurement(string fileName, bool overwriteExisting, List<ISignal> signals)
        {
            // ".mat" is appended when missing, so "run1" and "run1.mat" name the same file. The
            // check is case-sensitive, so "run1.MAT" becomes "run1.MAT.mat".
            if (!fileName.EndsWith(@".mat"))
            {
                fileName += @".mat";
            }

            if (File.Exists(serializationHelper.GenerateAbsoluteFilePath(FileTypes.Measurement, fileName, string.Empty, ScopeType.Experiment)) && !overwriteExisting)
            {
                throw new NotSupportedException("File already exists.");
            }

            // The name without extension must match the MAT variable name pattern. Otherwise the
            // user is told and the save aborts with an exception before anything is written.
            var varNameCheckRegex = new Regex(PlotManagerConstants.MTypeVarNameRegex);
            if (!varNameCheckRegex.IsMatch(Path.GetFileNameWithoutExtension(fileName)))
            {
                messageWrapper.Submit(new IDS_MEASUREMENT_SAVE_FAILED_NAME(fileName));
                throw new NotSupportedException("Unsupported file name");
            }

            if (SerializeNewMeasurementFile(fileName, signals))
            {
                // The old reference is removed only after serialization succeeded. This lets the
                // name-based lookups find the newly added measurement instead of the stale one.
                if (overwriteExisting && IsRecordedMeasurementActive(fileName))
                {
                    RemoveRecordedMeasurementReference(fileName, CloseOptions.Forced);
                }

                // The success message is sent even when adding the measurement fails. The file
                // name is used in place of the measurement name in that case.
                IMeasurement newMeasurement = AddNewRecordedMeasurement(fileName, MeasurementType.Recorded);
                if (newMeasurement != null)
                {
                    if (messageWrapper != null)
                        messageWrapper.Submit(new IDS_CREATE_MEASUREMENT_SUCCESSFUL(newMeasurement.Name));
                }
                else
                {
                    if (messageWrapper != null)
                        messageWrapper.Submit(new IDS_CREATE_MEASUREMENT_SUCCESSFUL(fileName));
                }
            }
        }

        public void ExportRecordedMeasurement(string absoluteFileName, bool overwriteExisting, List<ISignal> signals)
        {
            if (!absoluteFileName.EndsWith(@".mat"))
            {
                absoluteFileName += @".mat";
            }

            // The existence check here uses the given path directly, not a path generated inside
            // the experiment.
            if (File.Exists(absoluteFileName) && !overwriteExisting)
            {
                throw new NotSupportedException("File already exists.");
            }

            var varNameCheckRegex = new Regex(PlotManagerConstants.MTypeVarNameRegex);
            if (!varNameCheckRegex.IsMatch(Path.GetFileNameWithoutExtension(absoluteFileName)))
            {
                messageWrapper.Submit(new IDS_MEASUREMENT_SAVE_FAILED_NAME(absoluteFileName));
                throw new NotSupportedException("Unsupported file name");
            }

            // The absoluteFileName given to us is relative to the top parent, because we offer a standard save dialog.
            // To support this, we just combine the path to the filename with the parent path, so it is real relative again.
            SerializeNewMeasurementFile(Path.GetFileName(absoluteFileName), Path.GetDirectoryName(absoluteFileName), signals);
        }

        /// <summary>
        /// Checks if the specefied recorded measurement is active
        /// </summary>
        /// <param name="fileName">The file or measurement name of the recorded measurement.</param>
        /// <returns>True if the recorded measurement is active.</returns>
        public bool IsRecordedMeasurementActive(string fileName)
        {
            IMeasurement measurement = null;
            if (GetRecordedMeasurementByFileName(fileName, out measurement))
            {
                // Recorded Measurement is already Active
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens a dialog to display the recorded measurement expconf.mat file
        /// </summary>
        /// <param name="fileName">The file or measurement name of the recorded measurement.</param>
        /// <returns>True if the dialog could be shown</returns>
        public bool ShowRecordedMeasurementExpConfDialog(string fileName)
        {
            bool retVal = false;
            IMeasurement measurement = null;

            if (GetRecordedMeasurementByFileName(fileName, out measurement) && measurement.IsOpen)
            {
                MeasExpConfDialog measExpConfDialog = new MeasExpConfDialog(messageWrapper, measurement, this.projectManagerAdapter, this.parametrizationAdapter);
                measExpConfDialog.ShowDialog();
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Removes the reference of a recorded measurement.
        /// </summary>
        /// <param name="fileName">The file or measurement name of the recorded measurement.</param>
        /// <param name="closeOptions">Controls how the recorded measurment shall be closed.</param>
        /// <returns>True if the file reference could be removed otherwise false.</returns>
        public bool RemoveRecordedMeasurementReference(string fileName, CloseOptions closeOptions)
        {
            IMeasurement measurement = null;

            if (!GetRecordedMeasurementByFileName(fileName, out measurement))
            {
                return false;
            }

            return RemoveMeasurementReference(measurement, closeOptions);
        }

        /// <summary>
        /// Removes the reference of a measurement.
        /// </summary>
        /// <param name="measurement">The measurement that shall be removed.</param>
        /// <param name="closeOptions">Controls how the measurement shall be closed.</param>
        /// <returns>True if the measurement reference could be removed otherwise false.</returns>
        public bool RemoveMeasurementReference(IMeasurement measurement, CloseOptions closeOptions)
        {
            bool retVal = false;

            bool removeSuccess = false;
            try
            {
                if (measurement != null)
                {
                    switch (measurement.MeasurementType)
                    {
                        // Simulation measurements count as successfully removed without being
                        // closed or unlinked, so they are only dropped from the list.
                        case MeasurementType.Simulation:
                            {
                                // Simulation measurements are not user controlled, hence they cannot be removed
                                removeSuccess = true;
                                break;
                            }
                        case MeasurementType.Recorded:
                            {
                                // The sublink is removed only after the measurement closed. A
                                // measurement that fails to close stays referenced and listed.
                                if (CloseMeasurement(measurement, closeOptions))
                                {
                                    removeSuccess = RemoveSublink(measurement.Name);
                                }
                                break;
                            }
                    }

                    if (removeSuccess)
                    {
                        retVal = measurements.Remove(measurement);
                        // Requires an active layout configuration. An exception here is caught
                        // below and reported, but the measurement is already removed from the list
                        // at that point.
                        layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                    }
                }
            }
            catch (Exception e)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
            }

            // If measurement is null, neither flag is set, so no message dereferences it.
            if (retVal)
            {
                messageWrapper.Submit(new IDS_REMOVED_REFERENCE_SUCCESSFUL(Properties.Resources.IDS_USER_TYPE_MEASUREMENT, measurement.Name));
            }
            else if (removeSuccess)
            {
                messageWrapper.Submit(new IDS_REMOVED_REFERENCE_FAILED(Properties.Resources.IDS_USER_TYPE_MEASUREMENT, measurement.Name));
            }

            return retVal;
        }

        /// <summary>
        /// Removes the recorded from the Experiment workspace and RDB
        /// </summary>
        /// <param name="fileName">The file or measurement name of the recorded measurement.</param>
        /// <returns>True if the file reference could be removed otherwise false.</returns>
        public bool RemoveRecordedMeasurementReferenceFromFileSystem(string fileName)
        {
            string absoluteFileName = serializationHelper.GenerateAbsoluteFilePath(FileTypes.Measurement, fileName, string.Empty, ScopeType.Experiment);

            // A file missing on disk returns false before any reference is touched. An active
            // reference is removed before the file itself is deleted from the project.
            if (!File.Exists(absoluteFileName))
            {
                return false;
            }
            if (IsRecordedMeasurementActive(fileName))
            {
                RemoveRecordedMeasurementReference(fileName, CloseOptions.Forced);
            }

            string relativeFileName = serializationHelper.GenerateRelativeFilePath(FileTypes.Measurement, fileName, null);
            return projectManagerAdapter.RemoveFile(relativeFileName);
        }

        /// <summary>
        /// Removes all references of measurements.
        /// </summary>
        /// <returns>True if all measurements could be removed, otherwise false.</returns>
        public bool RemoveAllMeasurementReferences()
        {
            bool retVal = true;
            int index = 0;

            while (measurements != null && measurements.Count > index)
            {
                // A removed element leaves the list, so the next one moves to this index. One that
                // could not be removed stays listed; the loop passes over it and reports false.
                if (!RemoveMeasurementReference(measurements[index], CloseOptions.Forced))
                {
                    index++;
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes all references of simulation measurements.
        /// </summary>
        /// <returns>True if all silulation measurements could be removed, otherwise false.</returns>
        public bool RemoveAllSimulationMeasurementReferences()
        {
            bool retVal = true;

            // Every check and every indexer access rebuilds the filtered list. Removal happens on
            // the underlying list, which makes the loop shrink until no simulation measurement
            // remains.
            while (SimulationMeasurements != null && SimulationMeasurements.Count > 0)
            {
                retVal = measurements.Remove(SimulationMeasurements[0]);
            }

            return retVal;
        }

        /// <summary>
        /// Submits measurement data to the measurment manager.
        /// </summary>
        /// <param name="measurement">The measurement that receives the data.</param>
        /// <param name="simulationTimeStamps">data.</param>
        /// <param name="signalValues">data.</param>
        private void SubmitMeasurementData(IMeasurement measurement, List<double> simulationTimeStamps, ICollection<List<double>> signalValues)
        {
            if (measurement != null)
            {
                int recordedVariableCount = signalValues.Count;
                int simulationTimeStampCount = simulationTimeStamps.Count;
                bool accepted = true;

                List<double> relativeSimulationTimeStamps = new List<double>();

                List<double>[] valueBuffer = new List<double>[recordedVariableCount];
                for (int i = 0; i < recordedVariableCount; i++)
                {
                    valueBuffer[i] = new List<double>();
                }

                // Initialize plottingStartTime
                if (plottingStartTimeStamp == -1 && simulationTimeStampCount > 0)
                {
                    plottingStartTimeStamp = simulationTimeStamps[0];
                }

                // For each simulation step
                for (int i = 0; i < simulationTimeStampCount && accepted != false; ++i)
                {
                    double[] currentValueBuffer = new double[recordedVariableCount];
                    int valBufferIndex = 0;

                    // collect signal values (order is identical to recordedVariables order)
                    foreach (List<double> signalValueList in signalValues)
                    {
                        currentValueBuffer[valBufferIndex] = signalValueList[i];
                        ++valBufferIndex;
                    }

                    // With the earlier example, a time stamp of 13.0 is stored as 0.5.
                    relativeSimulationTimeStamps.Add(simulationTimeStamps[i] - plottingStartTimeStamp);

                    for (int j = 0; j < recordedVariableCount; j++)
                    {
                        valueBuffer[j].Add(currentValueBuffer[j]);
                    }
                }

                // An empty time stamp list appends nothing, not even to the time axis. Without a
                // data acquisition manager or message wrapper, the collected values are also
                // dropped.
                if (relativeSimulationTimeStamps.Count > 0 && measurement != null && dataAcquisitionManager != null && messageWrapper != null)
                {
                    // The time axis is appended before any value store. This keeps each signal's
                    // values aligned with the time stamps of the same batch.
                    measurement.AppendDataToTimeValueStore(measurement.GetSimulationTimeAxisSignal(), relativeSimulationTimeStamps);

                    foreach (ISignal signalEntry in measurement.MeasurementSignalList.Values)
                    {
                        if (signalEntry.IsAvailableForDAQ)
                        {
                            // DataAcquisitionIndex selects the buffer slot. If the batch delivered
                            // fewer value lists than that index needs, acquisition is stopped and
                            // the signal is reported instead of appended. The loop still continues
                            // for the remaining signals.
                            if (valueBuffer.Length > signalEntry.DataAcquisitionIndex)
                            {
                                measurement.AppendDataToValueStore(signalEntry, valueBuffer[signalEntry.DataAcquisitionIndex]);
                            }
                            else
                            {
                                dataAcquisitionManager.StopDataAcquisition();
                                messageWrapper.Submit(new IDS_DAQ_VALUE_ACCESS_ERROR(signalEntry.Name));
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Submits measurement data to the measurment manager.
        /// </summary>
        /// <param name="contentID">Selects a measurement by content id.</param>
        /// <param name="simulationTimeStamps">data.</param>
        /// <param name="signalValues">data.</param>
        void IMeasurementManager.SubmitMeasurementDataByContentID(uint contentID, List<double> simulationTimeStamps, ICollection<List<double>> signalValues)
        {
            IMeasurement measurement = this.GetMeasurementByContentID(contentID);
            SubmitMeasurementData(measurement, simulationTimeStamps, signalValues);
        }

        /// <summary>
        /// Submits measurement data to the measurment manager.
        /// </summary>
        /// <param name="measurementID">Selects a measurement by its measurement id.</param>
        /// <param name="simulationTimeStamps">data.</param>
        /// <param name="signalValues">data.</param>
        void IMeasurementManager.SubmitMeasurementDataByMeasurementID(Guid measurementID, List<double> simulationTimeStamps, ICollection<List<double>> signalValues)
        {
            IMeasurement measurement = this.GetMeasurementByID(measurementID);
            SubmitMeasurementData(measurement, simulationTimeStamps, signalValues);
        }

        /// <summary>
        /// Checks if all convigurations triger conditions are still valid and if not triggers the appropriate action.
        /// </summary>
        /// <param name="triggerState">The trigger state to check.</param>
        void IMeasurementManager.CheckTriggerCondition(TriggerState triggerState)
        {
            if (triggerState == TriggerState.Triggered && dataAcquisitionManager != null)
            {
                dataAcquisitionManager.StopDataAcquisition();
            }
        }

        void IMeasurementManager.SetStartTimeStamps()
        {
            // One time stamp is taken and shared, so all simulation measurements get the identical
            // start time.
            DateTime startTime = DateTime.Now;
            foreach (IMeasurement measurement in SimulationMeasurements)
            {
                measurement.StartTimeStamp = startTime;
            }
        }

        void IMeasurementManager.SetStopTimeStamps()
        {
            DateTime stopTime = DateTime.Now;
            foreach (IMeasurement measurement in SimulationMeasurements)
            {
                measurement.StopTimeStamp = stopTime;
            }
        }

        /// <summary>
        /// Removes all stored value in all ValueStores
        /// </summary>
        void IMeasurementManager.CleanUpAllValueStores()
        {
            foreach (IMeasurement measurementEntry in SimulationMeasurements)
            {
                measurementEntry.CleanUpValueStores();
            }
        }
        void IMeasurementManager.CommitMeasuremntData()
        {
            // Value change is raised before transmission complete.
            OnValueChange();
            OnDataTransmissonComplete();
        }

        public double GetSimulationSamplingPeriod()
        {
            // 0.001 is returned when no simulation measurement exists or none can be opened.
            double samplingPeriod = 0.001;

            IMeasurement measurement = SimulationMeasurements.FirstOrDefault();

            if (measurement != null)
            {
                samplingPeriod = measurement.SamplingPeriod;
            }
            else
            {
                // Initialize Simulation Measurements
                InitializeSimulationMeasurements();
                measurement = SimulationMeasurements.FirstOrDefault();
                if (measurement != null && measurement.Open())
                {
                    samplingPeriod = measurement.SamplingPeriod;
                    measurement.Close(CloseOptions.Forced);
                }
            }

            return samplingPeriod;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Only references are cleared here. Event handlers are detached in Uninitialize, which has
        /// to run before Dispose because it reads these fields.
        /// </summary>
        public void Dispose()
        {
            projectManagerAdapter = null;
            signalSelectorView = null;
            serializationHelper = null;
            messageWrapper = null;
            measurements = null;
            layoutConfigurationManager = null;
            restrictedFileDialogProvider = null;
            parametrizationAdapter = null;
            simulationController = null;
            dataAcquisitionManager = null;
        }

        #endregion

        /// <summary>
        /// Removes the sublink file reference from the project manager
        /// </summary>
        /// <param name="measurementName">measurement name to be removed</param>
        /// <returns>returns a boolean value to confirm if the sublink was removed sucessfully or not</returns>
        private bool RemoveSublink(string measurementName)
        {
            if (measurementName != null && RecordedMeasurementAlreadyReferenced(measurementName) && projectManagerAdapter != null)
            {
                projectManagerAdapter.RemoveSubLink(FileTypes.Measurement, measurementName, layoutConfigurationManager.ActiveLayoutConfiguration.Name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks wheter a recorded measurement is already referenced or not.
        /// </summary>
        /// <param name="measurementName">recoreded measurement name</param>
        /// <returns>returns a boolean value to confirm if the measurement is already referenced or not.</returns>
        private bool RecordedMeasurementAlreadyReferenced(string measurementName)
        {
            if (measurementName != null && measurements != null)
            {
                foreach (IMeasurement measurement in measurements)
                {
                    // This lookup ignores case. GetRecordedMeasurementByFileName compares names
                    // exactly, so a name differing only in case is referenced here but not found
                    // there.
                    if (measurement.Name.ToLower() == measurementName.ToLower())
                    {
                        // Measurement is already referenced
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// get the recorded measurement based on the file name
        /// </summary>
        /// <param name="fileName">recoreded measurement name</param>
        /// <param name="measurement">returns the recorded measurement by reference, null if it is not available</param>
        /// <returns>returns a boolean value to confirm if the measurement is already avaliablr or not.</returns>
        private bool GetRecordedMeasurementByFileName(string fileName, out IMeasurement measurement)
        {
            measurement = null;

            foreach (IMeasurement item in measurements)
            {
                // The exact, case-sensitive name is the key for all file-name based lookups. The
                // first match wins.
                if (item.Name == fileName)
                {
                    measurement = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// adds a recorded measurment to the Model Desk project manager relative path of the measurement.
        /// </summary>
        /// <param name="measurement">recored measurement</param>
        /// <returns>returns a boolen value true - on success, false on faiure </returns>
        private bool AddMeasurementToProject(IMeasurement measurement)
        {
            if ((projectManagerAdapter != null) && (serializationHelper != null))
            {
                // Construct relative file path
                string relativeFilePath = serializationHelper.GenerateRelativeFilePath(FileTypes.Measurement, measurement.Name, null);
                if (projectManagerAdapter.AddFile(relativeFilePath, ScopeType.Experiment, ExperimentContentType.PlotProject, (int)ConflictResolutionState.GenerateUnique))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// serializing a new measurment file based on a filename
        /// </summary>
        /// <param name="fileName">recored measurement name</param>
        /// <returns>returns a boolen value true - on success, false on faiure </returns>
        private bool SerializeNewMeasurementFile(string fileName, List<ISignal> signals)
        {
            // Gather storage path
            string storagePath = serializationHelper.GenerateAbsoluteFilePath(FileTypes.Measurement, null, null, ScopeType.Experiment);

            return SerializeNewMeasurementFile(fileName, storagePath, signals);
        }

        private bool SerializeNewMeasurementFile(string fileName, string storagePath, List<ISignal> signals)
        {
            MATFileSerializer matFileSerializer = new MATFileSerializer();
            // The serializer's pre-save notification is forwarded to OnBeforeSave subscribers for
            // each save or export.
            matFileSerializer.OnBeforeSerializing += (sender, eventArgs) => OnBeforeSave?.Invoke(sender, eventArgs);
            // Time axes are collected once per distinct time signal, so signals sharing a time
            // axis write it only once.
            List<ISignal> timeSignals = GetAllXAxisSignals(signals);
            List<ValueStoreClass> allYAxisValueStores = GetAllYAxisValueStores(signals);
            List<ValueStoreClass> allXAxisValueStores = GetAllXAxisValueStores(timeSignals);
            // The recording's times are those of the first measurement of the signals that recorded;
            // where none did, the time of the save is taken.
            IMeasurement recording = signals.Select(signal => GetMeasurementByID(signal.MeasurementID)).FirstOrDefault(measurement => measurement != null && measurement.StartTimeStamp != DateTime.MinValue);
            return matFileSerializer.Serialize(timeSignals,
                                                signals,
                                                allXAxisValueStores,
                                                allYAxisValueStores,
                                                fileName,
                                                storagePath,
                                                recording?.StartTimeStamp ?? DateTime.Now,
                                                recording?.StopTimeStamp ?? DateTime.Now,
                                                projectManagerAdapter,
                                                parametrizationAdapter,
                                                messageWrapper);
        }

        private List<ISignal> GetAllXAxisSignals(List<ISignal> signals)
        {
            List<ISignal> xAxisSignals = new List<ISignal>();

            foreach (var signal in signals)
            {
                // Duplicates are detected by reference: every collector's time axis is named
                // "TIMEBUFFER", so a comparison by FullPath would merge them. Null signals and
                // signals without a time axis are skipped.
                if (signal != null && signal.TimeAxisSignal != null && !(xAxisSignals.Exists(x => ReferenceEquals(x, signal.TimeAxisSignal))))
                {
                    xAxisSignals.Add(signal.TimeAxisSignal);
                }
            }

            return xAxisSignals;
        }


        /// <summary>
        /// Collects all XAxis value stores for the specified signals.
        /// </summary>
        /// <param name="xAxisSignals">Signals to obtain value stores for.</param>
        /// <returns>List of value stores. Null, if an error occurred.</returns>
        private List<ValueStoreClass> GetAllXAxisValueStores(List<ISignal> xAxisSignals)
        {
            List<ValueStoreClass> allXAxisValueStores = new List<ValueStoreClass>();
            List<IMeasurement> availableMeasurements = measurements;

            if (availableMeasurements == null)
            {
                // Returns null only when the measurement list is null, for example after Dispose.
                return null;
            }

            foreach (var signal in xAxisSignals)
            {
                foreach (var measurement in availableMeasurements)
                {
                    // A signal whose MeasurementID matches no listed measurement contributes no
                    // value store. The store lists can then be shorter than the signal lists
                    // passed alongside them.
                    if (signal.MeasurementID == measurement.MeasurementID)
                    {
                        var valueStore = measurement.GetTimeAxisValueStore(signal);
                        allXAxisValueStores.Add(valueStore);
                    }
                }
            }
            return allXAxisValueStores;
        }
        /// <summary>
        /// Collects all YAxis value stores for the specified signals.
        /// </summary>
        /// <param name="signals">Signals to obtain value stores for.</param>
        /// <returns>List of value stores.</returns>
        private List<ValueStoreClass> GetAllYAxisValueStores(List<ISignal> signals)
        {
            List<ValueStoreClass> allYAxisValueStores = new List<ValueStoreClass>();

            foreach (var signal in signals)
            {
                foreach (var measurementEntry in measurements)
                {
                    if (signal.MeasurementID == measurementEntry.MeasurementID)
                    {
                        var valueStore = measurementEntry.GetValueStore(signal);
                        allYAxisValueStores.Add(valueStore);
                    }
                }
            }
            return allYAxisValueStores;
        }

        private string RtPathWithoutModelName(string rtPath)
        {
            string rtPathWithoutModelname = string.Empty;

            if (!string.IsNullOrEmpty(rtPath))
            {
                string[] splittedPath = rtPath.Split('/');

                // The first path segment, the model name, is dropped, and every remaining segment
                // gets a trailing slash. For example, "ModelA/Plant/Out" and "ModelB/Plant/Out"
                // both become "Plant/Out/". A path without a slash, and a null or empty path,
                // yield string.Empty, so such paths all compare equal.
                if (splittedPath.Length >= 1)
                {
                    for (int i = 1; i < splittedPath.Length; i++)
                    {
                        rtPathWithoutModelname = rtPathWithoutModelname + splittedPath[i] + "/";
                    }
                }
            }

            return rtPathWithoutModelname;
        }

        #region IUninitialize Implementation

        public void Uninitialize()
        {
            if (measurements != null)
            {
                foreach (IMeasurement measurement in measurements)
                {
                    ((Measurement)measurement).Uninitialize();
                }

                measurements.Clear();
            }

            if (simulationController != null)
            {
                simulationController.SimulationStateChanged -= OnSimulationStateChanged;
            }
            if (dataAcquisitionManager != null)
            {
                dataAcquisitionManager.DAQStateChanged -= OnDAQStateChanged;
            }
        }

        /// <summary>
        /// Gets called when the measurement had a new signal added
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="lastAddedSignal"></param>
        private void OnSignalAddedEventSink(IMeasurement sender, ISignal lastAddedSignal)
        {
            OnSignalAdded?.Invoke(sender, lastAddedSignal);
        }

        /// <summary>
        /// Gets called when the measurement has removed a signal internally.
        /// </summary>
        private void OnSignalRemovedEventSink(IMeasurement sender, ISignal signal)
        {
            OnSignalRemoved?.Invoke(sender, signal);
        }

        #endregion

        #region SimulationController Action Handling

        private void OnSimulationStateChanged(Object sender, SimulationState state)
        {
        }
        #endregion

        #region DataAcquisition Action Handling

        private void OnDAQStateChanged(object sender, DataAcquisitionState state)
        {
            // The signal selector is disabled only while acquisition is Started. Every other state
            // enables it.
            if (signalSelectorView != null)
            {
                switch (state)
                {
                    case DataAcquisitionState.Started:
                        signalSelectorView.IsEnabled = false;
                        break;
                    default:
                        signalSelectorView.IsEnabled = true;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Triggers the changed event.
        /// </summary>
        public void OnValueChange()
        {
            OnValueChanged?.Invoke();
        }


        public void OnBeginPlotting()
        {
            this.plottingStartTimeStamp = -1;
        }


        public void OnDataTransmissonComplete()
        {
            OnDataTransmissionCompleted?.Invoke();
        }

        #endregion
    }

}
