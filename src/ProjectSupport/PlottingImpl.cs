/*
 * Lets a caller record through one layout configuration. Initialize binds the object to the
 * configuration, wraps the configuration's connected signals in a dictionary and subscribes to
 * measurement events; Uninitialize unsubscribes and makes the object invalid. While valid, the
 * object forwards Downsampling and SignalBufferSize to the configuration and starts or stops data
 * acquisition. Any extra start or stop triggers are turned into temporary trigger rules first.
 * Saving and exporting are limited to the connected signals whose wrapper has Save set. An
 * acquisition stop raises PlottingStopped and a pending save raises SavingResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManager.Utils;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
    /// <summary>
    /// Simple class that allows the scenario deployment block to initiate a recording and store the results. The recording starts right after the scenario (model) is started.
    /// </summary>
    internal class PlottingImpl : IDSPlotting
    {
        public event EventHandler PlottingStopped;

        public event EventHandler<ISaveResultsEventArgs> SavingResults;

        #region fields

        /// <summary>
        /// Extra start triggers filled by callers through AdditionalStartTrigger. Nothing here
        /// clears the list, so its entries apply again on every StartPlotting; entries that are
        /// neither signal nor time triggers are skipped.
        /// </summary>
        private List<IDSTriggerInfoInput> additionalStartTrigger = new List<IDSTriggerInfoInput>();

        private List<IDSTriggerInfoInput> additionalStopTrigger = new List<IDSTriggerInfoInput>();

        /// <summary>
        /// True only between Initialize and Uninitialize; most members throw while it is false.
        /// </summary>
        private bool isValid = false;

        private ILayoutConfiguration layoutConfiguration;

        /// <summary>
        /// Holds at most one wrapper per measurement signal, keyed with the dictionary's default
        /// comparer; it is kept current by the signal added and removed events.
        /// </summary>
        private Dictionary<ISignal, IDSSignal> signals = new Dictionary<ISignal, IDSSignal>();

        /// <summary>
        /// Message of every InvalidOperationException thrown while the object is not valid.
        /// </summary>
        private readonly string errorMessageIsNotValid = string.Empty;

        /// <summary>
        /// Used by GetSignals so that underlying signals which compare equal are exported only
        /// once.
        /// </summary>
        private SignalEqualityComparer signalComparer = new SignalEqualityComparer();

        #endregion

        #region properties

        /// <summary>
        /// Returns the live list, so callers add triggers by changing it directly.
        /// </summary>
        public List<IDSTriggerInfoInput> AdditionalStartTrigger
        {
            get => additionalStartTrigger;
        }

        public List<IDSTriggerInfoInput> AdditionalStopTrigger
        {
            get => additionalStopTrigger;
        }

        public bool IsValid
        {
            get => isValid;
        }

        /// <summary>
        /// Valid only between Initialize and Uninitialize; outside that window both accessors throw
        /// instead of returning a default.
        /// </summary>
        public long Downsampling
        {
            get
            {
                if (IsValid)
                {
                    return layoutConfiguration.Downsampling;
                }
                else
                {
                    throw new InvalidOperationException(errorMessageIsNotValid);
                }
            }

            set
            {
                if (IsValid)
                {
                    layoutConfiguration.Downsampling = value;
                }
                else
                {
                    throw new InvalidOperationException(errorMessageIsNotValid);
                }
            }
        }

        public long SignalBufferSize
        {
            get
            {
                if (IsValid)
                {
                    return layoutConfiguration.SignalBufferSize;
                }
                else
                {
                    throw new InvalidOperationException(errorMessageIsNotValid);
                }
            }

            set
            {
                if (IsValid)
                {
                    // The configuration is kept in a local because setting the size can lead to
                    // Uninitialize, which sets the field to null.
                    ILayoutConfiguration configuration = layoutConfiguration;
                    configuration.SignalBufferSize = value;
                    // A new size re-opens the configuration, and its close uninitialized this object: it stays
                    // usable for the configuration opened again (with that configuration's signals).
                    if (!IsValid && configuration.IsOpen)
                    {
                        // Clearing first drops the old wrappers, so every signal of the reopened
                        // configuration gets a fresh wrapper with Save set to true again.
                        signals.Clear();
                        Initialize(configuration);
                    }
                }
                else
                {
                    throw new InvalidOperationException(errorMessageIsNotValid);
                }
            }
        }

        public List<IDSSignal> Signals
        {
            // The list is a new copy on each call, but the wrappers in it are shared, so changing
            // Save on one affects later saves and exports.
            get => new List<IDSSignal>(signals.Values);
        }

        /// <summary>
        /// Returns the configuration name
        /// </summary>
        internal string ConfigurationName
        {
            get
            {
                // Does not throw when the object is not valid; it returns an empty name once no
                // configuration is bound.
                if (layoutConfiguration != null)
                {
                    return layoutConfiguration.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns false if building the signal list or the export throws, and true otherwise; it
        /// throws only when the object is not valid.
        /// </summary>
        public bool ExportResults(string absoluteFilePath, bool overwriteExisting)
        {
            if (IsValid)
            {
                try
                {
                    List<ISignal> signals = GetSignals();
                    layoutConfiguration.MeasurementManager.ExportRecordedMeasurement(absoluteFilePath, overwriteExisting, signals);

                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
            else
            {
                throw new InvalidOperationException(errorMessageIsNotValid);
            }
        }

        /// <summary>
        /// Same contract as ExportResults, but stores the recording under a capture name instead of
        /// writing it to a file.
        /// </summary>
        public bool SaveResults(string captureName, bool overwriteExisting)
        {
            if (IsValid)
            {
                try
                {
                    List<ISignal> signals = GetSignals();
                    layoutConfiguration.MeasurementManager.SaveRecordedMeasurement(captureName, overwriteExisting, signals);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
            else
            {
                throw new InvalidOperationException(errorMessageIsNotValid);
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the object is not valid. Otherwise it builds the
        /// temporary rules, fills them from the two trigger lists, starts acquisition, and then
        /// clears the rules.
        /// </summary>
        public bool StartPlotting()
        {
            bool isRunning = false;
            if (IsValid is false)
            {
                return isRunning;
            }

            ITriggerManager triggerManager = layoutConfiguration.TriggerManager;
            // A temporary rule is created only when extra triggers exist and none is set yet, and
            // its default conditions are cleared so only the conditions below apply. It is enabled:
            // the acquisition applies enabled rules only.
            if (additionalStartTrigger.Any() && triggerManager.TemporaryStartTriggerRule == null)
            {
                // If a temporary rule is already set, no new one is created and the conditions
                // below are added to the existing rule.
                triggerManager.TemporaryStartTriggerRule = new TriggerRule(TriggerType.StartTrigger, null, null, layoutConfiguration.MeasurementManager,
                    null);
                triggerManager.TemporaryStartTriggerRule.TriggerConditions.Clear();
                triggerManager.TemporaryStartTriggerRule.IsTriggerEnabled = EnableTriggerState.Enabled;
            }

            if (additionalStopTrigger.Any() && triggerManager.TemporaryStopTriggerRule == null)
            {
                triggerManager.TemporaryStopTriggerRule = new TriggerRule(TriggerType.StopTrigger, null, null, layoutConfiguration.MeasurementManager,
                    null);
                triggerManager.TemporaryStopTriggerRule.TriggerConditions.Clear();
                triggerManager.TemporaryStopTriggerRule.IsTriggerEnabled = EnableTriggerState.Enabled;
            }

            foreach (IDSTriggerInfoInput item in additionalStartTrigger)
            {
                // A signal trigger is looked up by its plot collector and signal name and becomes
                // a Binary condition with the trigger's edge and value. An unknown signal throws
                // ArgumentException before acquisition is started.
                IDSSignalTriggerInfoInput signal = item as IDSSignalTriggerInfoInput;
                if (signal != null)
                {
                    ISignal s = layoutConfiguration.MeasurementManager.GetSignalByPlotCollectorName(signal.PlotCollector, signal.Signal);
                    if (s != null)
                    {
                        ITriggerOperandItem edge = new TriggerOperandItem(signal.Edge, string.Empty);
                        ITriggerCondition condition = new TriggerCondition(s,
                            edge, 0, signal.Value, 0,
                            ConditionType.Binary, layoutConfiguration.MeasurementManager);
                        triggerManager.TemporaryStartTriggerRule.AddTriggerCondition(condition);
                    }
                    else
                    {
                        throw new ArgumentException("Signal not found!");
                    }
                }
                else if (item is IDSTimeTriggerInfoInput time)
                {
                    ITriggerOperandItem edge = new TriggerOperandItem(TriggerOperand.NoOperand, string.Empty);
                    // The time of a time condition is its time limit, for a start rule as for a stop rule.
                    ITriggerCondition condition = new TriggerCondition(null,
                        edge, 0, 0, time.Value,
                        ConditionType.NA, layoutConfiguration.MeasurementManager);
                    triggerManager.TemporaryStartTriggerRule.AddTriggerCondition(condition);
                }
            }

            foreach (IDSTriggerInfoInput item in additionalStopTrigger)
            {
                // Same conversion as for the start triggers, but the conditions go to the
                // temporary stop rule.
                IDSSignalTriggerInfoInput signal = item as IDSSignalTriggerInfoInput;
                if (signal != null)
                {
                    ISignal s = layoutConfiguration.MeasurementManager.GetSignalByPlotCollectorName(signal.PlotCollector, signal.Signal);
                    if (s != null)
                    {
                        ITriggerOperandItem edge = new TriggerOperandItem(signal.Edge, string.Empty);
                        ITriggerCondition condition = new TriggerCondition(s,
                            edge, 0, signal.Value, 0,
                            ConditionType.Binary, layoutConfiguration.MeasurementManager);
                        triggerManager.TemporaryStopTriggerRule.AddTriggerCondition(condition);
                    }
                    else
                    {
                        throw new ArgumentException("Signal not found!");
                    }
                }
                else if (item is IDSTimeTriggerInfoInput time)
                {
                    ITriggerOperandItem edge = new TriggerOperandItem(TriggerOperand.NoOperand, string.Empty);
                    ITriggerCondition condition = new TriggerCondition(null,
                        edge, 0, 0, time.Value,
                        ConditionType.NA, layoutConfiguration.MeasurementManager);
                    triggerManager.TemporaryStopTriggerRule.AddTriggerCondition(condition);
                }
            }

            IDataAcquisitionManager dataAcquisition = layoutConfiguration.MeasurementManager.DataAcquisitionManager;
            // If acquisition is missing or already started, nothing starts; the temporary rules are
            // cleared all the same, so the next call does not add its conditions to them again.
            if (dataAcquisition != null && dataAcquisition.DataAcquisitionState != DataAcquisitionState.Started)
            {
                // The temporary trigger signals are part of the measurement only around the start
                // call. They are removed right after, whether the start succeeded or not.
                triggerManager.AddAllTemporaryTriggerSignalsToMeasurement();

                isRunning = dataAcquisition.StartDataAcquisition();

                triggerManager.RemoveAllTemporaryTriggerSignalsFromMeasurement();
            }


            // Because both rules are reset here, the next call builds fresh rules from the two
            // lists.
            layoutConfiguration.TriggerManager.TemporaryStartTriggerRule = null;
            layoutConfiguration.TriggerManager.TemporaryStopTriggerRule = null;
            return isRunning;
        }

        /// <summary>
        /// Returns false when the object is not valid, when there is no acquisition manager, when
        /// acquisition is already Stopped, or when stopping fails.
        /// </summary>
        public bool StopPlotting()
        {
            bool isStopped = false;
            if (IsValid)
            {
                IDataAcquisitionManager dataAcquisition = layoutConfiguration.MeasurementManager.DataAcquisitionManager;
                if (dataAcquisition != null && dataAcquisition.DataAcquisitionState != DataAcquisitionState.Stopped)
                {
                    isStopped = dataAcquisition.StopDataAcquisition();
                }
            }

            return isStopped;
        }

        /// <summary>
        /// Call Uninitialize before calling this again: the handlers are added with +=, so a second
        /// Initialize would subscribe them a second time. Connected signals whose measurement
        /// cannot be found by ID are skipped.
        /// </summary>
        internal void Initialize(ILayoutConfiguration layoutConfiguration)
        {
            this.layoutConfiguration = layoutConfiguration;
            foreach (ISignal signal in this.layoutConfiguration.LayoutManager.ConnectedSignals)
            {
                IMeasurement measurement = this.layoutConfiguration.MeasurementManager.GetMeasurementByID(signal.MeasurementID);
                if (measurement != null)
                {
                    AddSignalToDictionary(signal, measurement.BaseTracePath, measurement.Name);
                }
            }

            this.layoutConfiguration.MeasurementManager.OnSignalAdded += MeasurementManager_OnSignalAdded;
            this.layoutConfiguration.MeasurementManager.OnSignalRemoved += MeasurementManager_OnSignalRemoved;
            // The configuration's measurement manager and its acquisition manager must both exist
            // here, because neither is checked before subscribing.
            this.layoutConfiguration.MeasurementManager.DataAcquisitionManager.DAQStateChanged += DataAcquisitionManager_DAQStateChanged;
            this.layoutConfiguration.MeasurementManager.OnBeforeSave += MeasurementManager_OnBeforeSave;
            // Set last, so the object only counts as valid once all subscriptions are in place.
            isValid = true;
        }

        private void MeasurementManager_OnBeforeSave(object sender, ISaveResultsEventArgs e)
        {
            SavingResults?.Invoke(this, e);
        }

        /// <summary>
        /// Only the Stopped state is relayed as PlottingStopped; all other transitions are ignored.
        /// </summary>
        private void DataAcquisitionManager_DAQStateChanged(object sender, DataAcquisitionState state)
        {
            if (state == DataAcquisitionState.Stopped)
            {
                PlottingStopped?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tolerates a missing configuration, measurement manager or acquisition manager. The
        /// dictionary is not cleared here, so Signals still returns the old wrappers.
        /// </summary>
        internal void Uninitialize()
        {
            if (layoutConfiguration != null)
            {
                if (layoutConfiguration.MeasurementManager != null)
                {
                    layoutConfiguration.MeasurementManager.OnSignalAdded -= MeasurementManager_OnSignalAdded;
                    layoutConfiguration.MeasurementManager.OnSignalRemoved -= MeasurementManager_OnSignalRemoved;
                    layoutConfiguration.MeasurementManager.OnBeforeSave -= MeasurementManager_OnBeforeSave;
                    if (layoutConfiguration.MeasurementManager.DataAcquisitionManager != null)
                    {
                        layoutConfiguration.MeasurementManager.DataAcquisitionManager.DAQStateChanged -= DataAcquisitionManager_DAQStateChanged;
                    }
                }
            }
            layoutConfiguration = null;
            isValid = false;
        }

        /// <summary>
        /// Null signals and duplicates are ignored, so the first wrapper for a signal, and its Save
        /// flag, is kept.
        /// </summary>
        private void AddSignalToDictionary(ISignal signal, string signalCollectorRTPath, string signalCollector)
        {
            if (signal != null && !signals.ContainsKey(signal))
            {
                SignalImpl signalImpl = new SignalImpl(signal, signalCollectorRTPath, signalCollector);
                signals.Add(signal, signalImpl);
            }
        }

        /// <summary>
        /// Walks the connected signals in order, keeps those whose wrapper has Save set, and adds
        /// each underlying signal once per signalComparer equality. For example, connected A, B and
        /// A2 with A2 equal to A and B not marked for saving yield only A. Wrapped signals that are
        /// no longer connected are left out.
        /// </summary>
        private List<ISignal> GetSignals()
        {
            List<ISignal> signals = new List<ISignal>();
            foreach (ISignal item in layoutConfiguration.LayoutManager.ConnectedSignals)
            {
                IDSSignal signalImpl = null;
                this.signals.TryGetValue(item, out signalImpl);
                if (signalImpl != null && signalImpl.Save)
                {
                    // The cast holds because AddSignalToDictionary only ever stores SignalImpl
                    // instances.
                    ISignal encapsulatedSignal = (signalImpl as SignalImpl).EncapsulatedObject;
                    if (encapsulatedSignal != null && !signals.Contains(encapsulatedSignal, signalComparer))
                    {
                        signals.Add(encapsulatedSignal);
                    }
                }
            }
            return signals;
        }

        /// <summary>
        /// The sender is not used; the measurement is looked up again from the signal's own
        /// measurement ID.
        /// </summary>
        private void MeasurementManager_OnSignalAdded(IMeasurement sender, ISignal signal)
        {
            IMeasurement measurement = layoutConfiguration.MeasurementManager.GetMeasurementByID(signal.MeasurementID);
            if (measurement != null)
            {
                AddSignalToDictionary(signal, measurement.BaseTracePath, measurement.Name);
            }
        }

        /// <summary>
        /// The wrapper and its Save setting are dropped; if the signal is added again, it starts
        /// with Save true.
        /// </summary>
        private void MeasurementManager_OnSignalRemoved(IMeasurement sender, ISignal signal)
        {
            RemoveSignalFromDictionary(signal);
        }

        private void RemoveSignalFromDictionary(ISignal signal)
        {
            if (signals.ContainsKey(signal))
            {
                signals.Remove(signal);
            }
        }

        #endregion methods
    }
}
