/*
 * Runs a real-time acquisition loop: it sets up a platform variable reader with every signal
 * available for acquisition and with the start and stop trigger rules, then polls that reader and
 * hands the captured values to the measurement manager. StartDataAcquisition configures the
 * reader, calls BeginReading and starts a background thread that calls ReadDataInMainThread
 * through ThreadInvoker.Invoke every 50 ms until m_bRunThread is cleared. Each poll reads the
 * capture state and value stores, works out a trigger state, splits the stores among measurements
 * by position, and submits and commits the data. Polls that bring no data either report that the
 * start trigger is still pending or, after 5 s, raise ConnectionLost. StopDataAcquisition clears
 * the run flag, ends the trigger and calls EndReading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;

using torneTec.ValueStoreKernelLib3;
using PlatformAccessLib;
using torneTec.Common.DataTypes;
using System.Collections.ObjectModel;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    /// <summary>
    /// Shares state between the polling thread and the start and stop calls through m_bRunThread,
    /// the newDataReceived timestamp and the per-signal measurement ID list that is built at start.
    /// </summary>
    class RTDataAcquisition : IDataAcquisition
    {
        private ITriggerManager m_TriggerManager;
        private IMeasurementManager m_MeasurementManager;
        private IMessageWrapperExt m_MessageWrapper;
        private IDsPlatformAccessor m_PlatformAccessor;
        private IDsVariableReader m_VariableReader;
        /// <summary>
        /// Marked volatile so the polling loop sees a stop request from another thread; its value
        /// is also what StartReadThread returns and what DataAcquisitionState reports.
        /// </summary>
        private volatile bool m_bRunThread = false;
        private Thread m_readDataThread;
        /// <summary>
        /// Set by ConfigureTrigger; when true, polls without data wait for the start condition
        /// instead of counting toward the connection timeout.
        /// </summary>
        private bool startTriggerEnabled = false;
        private bool stopTriggerEnabled = false;
        /// <summary>
        /// Set once the reader reports StartTriggerOccured and reset to false on each start; it
        /// ends the waiting-on-start case in ReadDataInMainThread.
        /// </summary>
        private bool startTriggerConditionMet = false;
        private TriggerState triggerState = TriggerState.WaitingOnTrigger;
        private bool triggerWaitingOnStartConditionMessageShown = false;
        /// <summary>
        /// Time of the last poll that brought data. After 5000 ms without new data a ConnectionLost
        /// error is raised; DateTime.MinValue is stored after a stop or after that error.
        /// </summary>
        private DateTime newDataReceived;
        /// <summary>
        /// One entry per variable added to the reader, in the order added, giving the measurement
        /// each incoming value store belongs to; a measurement with three signals appears three
        /// times in a row.
        /// </summary>
        private List<Guid> measurementIDsOfSignalIndices = null;

        public RTDataAcquisition(ITriggerManager triggerManager, IMeasurementManager measurementManager, IMessageWrapperExt messageWrapper)
        {
            this.m_TriggerManager = triggerManager;
            this.m_MeasurementManager = measurementManager;
            this.m_MessageWrapper = messageWrapper;
        }

        /// <summary>
        /// Must be set before StartDataAcquisition or StopDataAcquisition, because both return
        /// false while it is null or reports not valid.
        /// </summary>
        public IDsPlatformAccessor PlatformAccessor
        {
            set
            {
                this.m_PlatformAccessor = value;
            }
        }

        /// <summary>
        /// Returns m_bRunThread, which becomes true only after InitializeParameterReader succeeds;
        /// a failure or an exception leaves the thread unstarted and reports the exception instead.
        /// </summary>
        private bool StartReadThread()
        {  
            try
            {
                // The trigger and measurement managers are notified before the reader is
                // configured; the Trigger editor is locked only once the reader is set up, so a
                // failed start leaves it usable.
                m_TriggerManager.OnBeginnPlotting();
                m_MeasurementManager.OnBeginPlotting();
                // Configures signals and triggers and calls BeginReading; only when this returns
                // true are the trigger started and the polling state reset.
                if (InitializeParameterReader() == true)
                {
                    m_TriggerManager.TriggerStarted();
                    // Starts the 5 s connection timeout from now, so the first polls are not
                    // measured against an old or MinValue timestamp.
                    this.newDataReceived = DateTime.Now;
                    m_bRunThread = true;
                    startTriggerConditionMet = false;
                    triggerState = TriggerState.WaitingOnTrigger;
                    this.triggerWaitingOnStartConditionMessageShown = false;
                    m_readDataThread = new Thread(new ParameterizedThreadStart(ReadData));
                    // The apartment state must be set before Start is called; .NET throws if it is
                    // changed afterwards.
                    m_readDataThread.SetApartmentState(ApartmentState.STA);
                    // Stored before the thread starts because every poll reads from
                    // m_VariableReader.
                    this.m_VariableReader = this.m_PlatformAccessor.ReadAccess;
                    m_readDataThread.Start(this.m_PlatformAccessor.ReadAccess);
                }
            }
            catch (Exception e)
            {
                this.m_MessageWrapper.Submit(
                    new IDS_INTERNAL_EXCEPTION(
                        e.GetType().FullName,
                        e.Source,
                        e.Message)
                    );
            }

            return m_bRunThread;
        }

        /// <summary>
        /// Clears the run flag before ending the reader, so an exception the polling thread hits
        /// while the reader shuts down counts as expected and is not reported.
        /// </summary>
        private bool StopReadThread()
        {
            try
            {
                m_bRunThread = false; 

                // Finishing running trigger
                m_TriggerManager.TriggerStoped();

                RedeemParameterReader();
                // Resets the timestamp so a later start begins from a clean state; StartReadThread
                // sets it to the current time again.
                this.newDataReceived = DateTime.MinValue;
            }
            catch (Exception e)
            {
                this.m_MessageWrapper.Submit(
                    new IDS_INTERNAL_EXCEPTION(
                        e.GetType().FullName,
                        e.Source,
                        e.Message)
                    );

                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles one poll: it reads the capture result, turns the capture state into a
        /// TriggerState, passes the value stores to ProcessValueStores and then updates the
        /// connection timeout depending on whether any samples arrived.
        /// </summary>
        public void ReadDataInMainThread()
        {
            // process each received valuestore
            bool bNewDataReceived = false;
            // A null result is treated like a poll with no data and goes straight to the timeout
            // check.
            IDsCaptureResult valuesReceived = this.m_VariableReader.GetAllValues();
            if (valuesReceived != null)
            {
                // process each received valuestore
                IUnknowns valueStores = valuesReceived.GetValues();
                DsECaptureState captureState = valuesReceived.GetCaptureState();
                

                // A poll with neither trigger event reports Undefined; only a start event sets
                // WaitingOnStopTrigger and only a stop event with value stores sets
                // TriggerCompleted.
                triggerState = TriggerState.Undefined;
                if (captureState == DsECaptureState.StartTriggerOccured)
                {
                    // start trigger condition: wait until start condition of valuestore is true
                    triggerState = TriggerState.WaitingOnStopTrigger;
                    startTriggerConditionMet = true;
                    this.m_MessageWrapper.Submit(new IDS_TRIGGER_START_CONDITION_MET());
                }
                // A stop event counts as completion only when value stores came with it, so
                // ProcessValueStores can take the last block of data together with the completed
                // state.
                if ((captureState == DsECaptureState.StopTriggerOccured) && (valueStores != null))
                {
                    // stop trigger condition: dataacquisition finished -> check, if at least one value was received
                    triggerState = TriggerState.TriggerCompleted;
                    this.m_MessageWrapper.Submit(new IDS_TRIGGER_STOP_CONDITION_MET());
                }

                // Returns true only when the first value store's time axis held at least one
                // timestamp and the store count matched the configured signals.
                bNewDataReceived = ProcessValueStores(valueStores, triggerState);
            }

            // Polls without data either wait for the start condition or count toward the 5000 ms
            // timeout; polls with data refresh the timestamp below.
            if (bNewDataReceived == false)
            {
                // start trigger is enabled, however afterwards there must be data submitted
                if (this.startTriggerEnabled == true && this.startTriggerConditionMet == false)
                {
                    // waiting on condition of start trigger

                    // note the message
                    if (this.triggerWaitingOnStartConditionMessageShown == false)
                    {
                        this.triggerWaitingOnStartConditionMessageShown = true;
                        // write tooltip that maneuver is waiting on start condition
                        this.m_MessageWrapper.Submit(new IDS_TRIGGER_WAITING_ON_START_CONDITION());
                    }

                    // renew timestamp of newDataReceived to prevent disconnect while wating on start condition
                    this.newDataReceived = DateTime.Now;

                    // Returning here skips the timeout check, so a start condition that never
                    // occurs never produces ConnectionLost.
                    return; // nothing to do anymore in this iteration (do not even check for timeout)
                }

                TimeSpan time = DateTime.Now - this.newDataReceived;
                // At 50 ms between polls this threshold is about 100 polls in a row without data,
                // plus the time each invoked poll takes.
                if (time.TotalMilliseconds >= 5000)
                {
                    // raise event of connection lost
                    RaiseDataAcquisitionError(this, DataAcquisitionErrorType.ConnectionLost);
                    // MinValue makes the elapsed time of any following poll without data exceed
                    // 5000 ms as well, until data arrives again or a new start resets the
                    // timestamp.
                    this.newDataReceived = DateTime.MinValue;
                }
            }
            else
            {
                this.newDataReceived = DateTime.Now;
            }

        }


        /// <summary>
        /// Body of the polling thread; it loops until m_bRunThread is cleared, handing each poll to
        /// ThreadInvoker.Invoke and then sleeping 50 ms.
        /// </summary>
        private void ReadData(object variableReaderObject)
        {
            try
            {
                while (m_bRunThread)
                {
                    ThreadInvoker.Invoke(new ReadDataInMainThreadDelegate(ReadDataInMainThread));
                    Thread.Sleep(50);
                }
            }
            catch (Exception e)
            {
                // An exception after StopReadThread has cleared the flag ends the loop silently;
                // while plotting, it is reported and an InternalError is raised through
                // ThreadInvoker.
                if (m_bRunThread == true) // Only show error message when plotting runs. Otherwise this is a expected exception and everything is fine
                {
                    m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message));
                    // raise event of an internal error
                    ThreadInvoker.Invoke(new DataAcquisitionErrorHandler(RaiseDataAcquisitionError), new object[]{this,DataAcquisitionErrorType.InternalError});
                }
            }
        }

        /// <summary>
        /// Sorts one poll's value stores by position into a MeasurementDataRT per measurement,
        /// submits each and commits once, and always finishes with CheckTriggerCondition; it
        /// returns whether data was accepted.
        /// </summary>
        private bool ProcessValueStores(IUnknowns valueStores, TriggerState triggerState)
        {
            // process each received valuestore
            List<double> simulationTimeStamps = new List<double>();
            Collection<List<double>> receivedSignalValuesList = new Collection<List<double>>();
            bool dataRetrieved = false;
            bool newDataReceived = false;
            // container for mapping between a measurementID and the link to the measurementdata of RT
            Dictionary<Guid, IMeasurementDataRT> measurementIDtoMeasurementDataRTMap = new Dictionary<Guid, IMeasurementDataRT>();

            // Without the signal list built in ConfigureSignalsForVariableReader, nothing is
            // submitted, but the trigger check at the end still runs.
            if (valueStores != null && this.measurementIDsOfSignalIndices != null)
            {
                int numberOfSignals = this.measurementIDsOfSignalIndices.Count;
                int numberOfSignalsReceived = valueStores.Count;
                // Stores are matched to measurements purely by position, so a differing count
                // makes that mapping unusable; for example, 3 configured signals and 2 received
                // stores take the else branch.
                if (numberOfSignalsReceived == numberOfSignals)
                {
                    int i = 0; // incrementing counter for getting the signal id from measurementIDsOfSignalIndices
                    // inspect each valuestore and get the values
                    foreach (var valueStore in valueStores)
                    {
                        IValueStore currValueStore = valueStore as IValueStore;
                        if (currValueStore != null)
                        {
                            // Only the time axis of the first value store that is an IValueStore
                            // is read; every measurement in this poll uses those same timestamps.
                            if (dataRetrieved == false)
                            {
                                // initially extract the simulationTimeStamps
                                IValueStore valueStore_TimeAxis = currValueStore.TimeAxis as IValueStore;
                                simulationTimeStamps = this.ExtractValuesFromValueStore(valueStore_TimeAxis);
                                //only enable data submission for measurements in case truly data is retrieved
                                if (simulationTimeStamps.Count > 0)
                                {
                                    newDataReceived = true;
                                }
                                dataRetrieved = true;
                            }
                            // If the first time axis was empty, every store in this poll is
                            // skipped, and the position counter i does not advance.
                            if (newDataReceived == true)
                            {   
                                List<double> currentchannelValues = this.ExtractValuesFromValueStore(currValueStore);
                                // The counter advances only for stores that are IValueStore, so it
                                // stays in step with measurementIDsOfSignalIndices only while each
                                // element is one.
                                Guid measurementIDForCurrSignal = measurementIDsOfSignalIndices[i++];
                                // get the corresponding MeasurementDataRT instance for this signal i.e. (measurementID)
                                IMeasurementDataRT measurementDataRTForSignal = null;
                                measurementIDtoMeasurementDataRTMap.TryGetValue(measurementIDForCurrSignal, out measurementDataRTForSignal);
                                if (measurementDataRTForSignal == null)
                                {
                                    // create a new one, as no instance for this signals measurement (measurementID) currently exists
                                    measurementDataRTForSignal = new MeasurementDataRT(measurementIDForCurrSignal, currentchannelValues.Count);
                                    measurementIDtoMeasurementDataRTMap.Add(measurementIDForCurrSignal, measurementDataRTForSignal);
                                    // inisitlize the measurementDataRT once, with simulation timestamps. The others will have an empty simulation timestamp list
                                    measurementDataRTForSignal.SimulationTimeStamps = simulationTimeStamps;
                                }
                                if(measurementDataRTForSignal != null)
                                    measurementDataRTForSignal.AddValuesOfOneSignal(currentchannelValues);
                            }
                        }
                    }
                }
                else
                {
                    // there are some valuestores missing, however, the stop trigger has not occurred.
                    // Not every open valuestore was reported by the platform.
                    if (triggerState != TriggerState.TriggerCompleted)
                    {
                        // displaying a warning, that not every signal will be accessible
                        newDataReceived = false; // no filemanager call needed if data was not accepted any further
                        // This branch applies only before the stop trigger completes; with
                        // TriggerCompleted a count mismatch is accepted silently and nothing is
                        // submitted.
                        this.m_MessageWrapper.Submit(new IDS_DAQ_RT_MISMATCH_NUMBER_OF_SIGNALS(numberOfSignals, numberOfSignalsReceived));
                        // Aborting data acquisition
                        m_MeasurementManager.DataAcquisitionManager.StopDataAcquisition();
                    }
                }
            }
            // All measurements are submitted first and a single commit follows, so the whole
            // poll's data is committed together.
            if (newDataReceived == true)
            {
                if (0 < measurementIDtoMeasurementDataRTMap.Count)
                {
                    // begin data submittion
                    foreach (IMeasurementDataRT measurementDataRT in measurementIDtoMeasurementDataRTMap.Values)
                    {
                        m_MeasurementManager.SubmitMeasurementDataByMeasurementID(measurementDataRT.MeasurementID, measurementDataRT.SimulationTimeStamps, measurementDataRT.SignalValues);
                    }
                    // committ data change
                    m_MeasurementManager.CommitMeasuremntData();
                }
            }

            // start-/stop-trigger: if enabled trigger on dynamic conditions on the observed signal during the measurement
            m_MeasurementManager.CheckTriggerCondition(this.triggerState);

            // The result drives ReadDataInMainThread: true refreshes the connection timestamp, and
            // false sends the poll to the waiting-on-start or timeout handling.
            return newDataReceived;
        }

        /// <summary>
        /// Returns an empty list for a null store or a null value, one element for a single value,
        /// and one element per item for an object array.
        /// </summary>
        private List<double> ExtractValuesFromValueStore(IValueStore valueStore)
        {
            List<double> extractedValues = new List<double>();
            if (valueStore != null)
            {
                object[] values = valueStore.Value as object[];
                if (values != null)
                {
                    foreach (object value in values)
                    {
                        // The unbox cast needs each item to be a boxed double; any other boxed
                        // type, such as an int or a float, throws InvalidCastException.
                        extractedValues.Add((double)value);
                    }
                }
                else
                {
                    object value = valueStore.Value;
                    if (value != null)
                    {
                        extractedValues.Add((double)value);
                    }
                }
            }
            return extractedValues;
        }

        private void RaiseDataAcquisitionError(object sender, DataAcquisitionErrorType type)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            DataAcquisitionErrorHandler handler = DataAcquisitionError;
            if (handler != null)
                handler(sender, type);
        }

        /// <summary>
        /// Writes each remapped trace path to the log. The TracePathUpdated flag ensures a signal's
        /// index is updated only once, even if it appears in several measurements. Any exception
        /// is reported and makes this return false.
        /// </summary>
        private bool InitializeTracePaths()
        {
            try
            {
                m_MessageWrapper.LogfileWriteLine("----------------------------------------------");
                m_MessageWrapper.LogfileWriteLine("--- Trace path after mapping -----------------");
                m_MessageWrapper.LogfileWriteLine("----------------------------------------------");
                foreach (IMeasurement mCurrent in m_MeasurementManager.SimulationMeasurements)
                {
                    IList<ISignal> VisualizationSignals = mCurrent.GetTracePathMappingSignals();
                    foreach (ISignal VizSignalCurrent in VisualizationSignals)
                    {
                        if (VizSignalCurrent.TracePathUpdated == false)
                        {
                            // The count passed is the size of the current measurement's mapping
                            // list, so a signal shared by several measurements is updated with the
                            // count of whichever measurement lists it first.
                            VizSignalCurrent.TracePath.UpdateIndex(VisualizationSignals.Count);
                            VizSignalCurrent.TracePathUpdated = true;
                            m_MessageWrapper.LogfileWriteLine(VizSignalCurrent.InitialArrayPosition.ToString() + "#" + VizSignalCurrent.FullPath + "#" + VizSignalCurrent.TracePath);
                        }
                        
                    }
                }

            }
            catch (Exception e)
            {
                m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when at least one variable was added and no add failed. For example, 4
        /// added and 1 rejected gives false, and no available signals gives false along with the
        /// no-connection message.
        /// </summary>
        private bool ConfigureSignalsForVariableReader()
        {
            bool variablesSuccessfullyAdded = false;
            bool addVariableFailed = false;
            // Trace paths are mapped before the reader is configured, because each variable is
            // registered by its TracePath.CompletePath.
            if ((m_PlatformAccessor != null) && (InitializeTracePaths() == true))
            {
                //Needed for path mapping   
                IDsVariableReaderConfiguration readerConfiguration = m_PlatformAccessor.ReaderConfiguration;
                // Rebuilt on every start, so indices from an earlier run never leak into this
                // run's value store mapping.
                measurementIDsOfSignalIndices = new List<Guid>();
                if ((measurementIDsOfSignalIndices != null) && (readerConfiguration != null))
                {
                    //iterate trough all signals and add to variable reader (VAL Lib)
                    foreach (IMeasurement measurement in m_MeasurementManager.SimulationMeasurements)
                    {
                        // memorize the measurement ID for each signal, which will be read via a variablereader
                        Guid measurementID = measurement.MeasurementID;

                        //reset index, so recreated value stores are indexed correctly
                        int dataAcquisitionIndex = 0;
                        //only available signals are added to valuereader
                        foreach (ISignal signal in measurement.MeasurementSignalList.Values)
                        {
                            if (signal.IsAvailableForDAQ == true)
                            {
                                //add variable to VAL library reader
                                if (readerConfiguration.AddVariable(signal.TracePath.CompletePath, ""))
                                {
                                    // The index counts only the signals accepted for this
                                    // measurement and starts again at 0 for each measurement.
                                    signal.DataAcquisitionIndex = dataAcquisitionIndex;
                                    // store the measurements IDs for a signal index
                                    measurementIDsOfSignalIndices.Add(measurementID);
                                    dataAcquisitionIndex++;
                                    variablesSuccessfullyAdded = true;
                                }
                                else
                                {
                                    m_MessageWrapper.Submit(new IDS_DAQ_RT_ADD_VARIABLE_FAILED(signal.Name, signal.TracePath.CompletePath));
                                    // A success in a later measurement sets this back to true;
                                    // the failure is kept in addVariableFailed.
                                    variablesSuccessfullyAdded = false;
                                    addVariableFailed = true;
                                    // A rejected variable ends this measurement's signal loop, but
                                    // the following measurements are still configured.
                                    break;
                                }
                            }
                        }
                    }
                    // The no-connection message appears only when nothing was added and nothing
                    // failed, such as when no signal is available for acquisition.
                    if (measurementIDsOfSignalIndices.Count == 0 && addVariableFailed == false)
                    {
                        m_MessageWrapper.Submit(new IDS_DAQ_START_FAILED_RT_NO_CONNECTION());
                    }
                }
            }
            return variablesSuccessfullyAdded && !addVariableFailed;
        }

        /// <summary>
        /// Sets the reader's task name and downsampling, clears delays and timeouts on both
        /// triggers, and then fills in the trigger rules; it fails only when the accessor or reader
        /// configuration is missing.
        /// </summary>
        private bool ConfigureTrigger()
        {
            bool configurationSuccessful = false;
            if (m_PlatformAccessor != null)
            {
                IDsVariableReaderConfiguration readerConfiguration = m_PlatformAccessor.ReaderConfiguration;
                if (readerConfiguration != null)
                {
                    configurationSuccessful = true;
                    readerConfiguration.Task = "HostService";
                    // The downsampling setting from the acquisition properties is cast to uint as
                    // the reader expects.
                    readerConfiguration.Downsampling = (uint)this.m_MeasurementManager.DataAcquisitionManager.DataAcquisitionProperties.Downsampling;
                    TriggerConfiguration startConfig = readerConfiguration.StartTriggerConfiguration;
                    startConfig.Delay = 0;
                    startConfig.Timeout = 0;
                    TriggerConfiguration stopConfig = readerConfiguration.StopTriggerConfiguration;
                    stopConfig.Delay = 0;
                    stopConfig.Timeout = 0;
                    //Trigger configuration of valueStoreReceiver
                    //Order to add to trigger config:
                    // - Old activated rules, because this are the only OR-conditions
                    // - Temp rules, cause this is the only rule to add all other conditions than timeout
                    startTriggerEnabled = InitializeTriggerConfiguration(startConfig, m_TriggerManager.ActiveStartTriggerRule);
                    // The temporary start rule is used only when no active start rule is enabled,
                    // while for stop both the active and temporary rules are applied to the same
                    // configuration.
                    if ((m_TriggerManager.ActiveStartTriggerRule == null) || (m_TriggerManager.ActiveStartTriggerRule.IsTriggerEnabled == EnableTriggerState.Disabled))
                    {
                        startTriggerEnabled |= InitializeTriggerConfiguration(startConfig, m_TriggerManager.TemporaryStartTriggerRule);
                    }
                    stopTriggerEnabled = InitializeTriggerConfiguration(stopConfig, m_TriggerManager.ActiveStopTriggerRule);
                    stopTriggerEnabled |= InitializeTriggerConfiguration(stopConfig, m_TriggerManager.TemporaryStopTriggerRule);
                    // A trigger without any enabled rule is switched off explicitly so the reader
                    // does not wait on it.
                    if (startTriggerEnabled == false)
                    {
                        startConfig.Active = false;
                    }
                    if (stopTriggerEnabled == false)
                    {
                        stopConfig.Active = false;
                    }
                }
            }
            return configurationSuccessful;
        }

        /// <summary>
        /// Runs signal setup, then trigger setup, then BeginReading; a false result from either
        /// setup step skips the later steps, and any exception is reported and gives false.
        /// </summary>
        private bool InitializeParameterReader()
        {
            bool success = false;
            try
            {
                //Activating this signal for reading
                if((ConfigureSignalsForVariableReader() == true) && (ConfigureTrigger() == true))
                { 
                    if (m_PlatformAccessor != null)
                    {
                        IDsVariableReader variableReader = m_PlatformAccessor.ReadAccess;
                        if (variableReader != null)
                        {
                            //Beginning to read
                            variableReader.BeginReading();
                            success = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is reported with its TargetSite in place of its Source, as
                // RedeemParameterReader also does.
                m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Applies an enabled rule's conditions to the reader's trigger and returns true; a null
        /// argument gives false without changes, and a rule that is not enabled switches the
        /// trigger off and gives false.
        /// </summary>
        private bool InitializeTriggerConfiguration(IDsTriggerConfiguration triggerConfiguration, ITriggerRule triggerRule)
        {
            if ((triggerConfiguration == null) || (triggerRule == null))
            {
                return false;
            }

            if (triggerRule.IsTriggerEnabled == EnableTriggerState.Enabled)
            {
                //Activating trigger
                triggerConfiguration.Active = true;
                //Trigger signal(s)
                for (int i = 0; i < triggerRule.TriggerConditions.Count; i++)
                {
                    ITriggerCondition currCondition = triggerRule.TriggerConditions[i];
                    switch (currCondition.ConditionType)
                    {
                        case ConditionType.TimeConditionType:
                            //disregarding the existing timeout settings
                            if (triggerConfiguration.Timeout == 0)
                            {
                                // The first time condition sets the timeout and later ones keep
                                // the smallest value; limits of 10 and then 4 leave 4.
                                triggerConfiguration.Timeout = currCondition.TimeLimit;
                            }
                            else
                            {
                                triggerConfiguration.Timeout = Math.Min(currCondition.TimeLimit, triggerConfiguration.Timeout);
                            }
                            // A time condition resets the delay to 0, so variable-condition delays
                            // handled before it in the same list are cleared.
                            triggerConfiguration.Delay = 0;
                            break;
                        case ConditionType.VariableConditionType:
                            // Each variable condition adds its own trigger variable, so conditions
                            // added across calls for the same trigger accumulate.
                            string fullPath = currCondition.TriggerSignal.TracePath.CompletePath;
                            // A less-than operand maps to a falling edge; every other operand maps
                            // to a rising edge.
                            DsETriggerConditionType conditionType = (currCondition.TriggerOperandItem.TriggerTerm == TriggerOperand.TriggerLessOperandType) ? DsETriggerConditionType.FallingEdge : DsETriggerConditionType.RisingEdge;
                            double triggerValue = currCondition.SignalValue;
                            triggerConfiguration.AddTriggerVariable(fullPath, conditionType, triggerValue);
                            // The largest delay of the variable conditions wins; delays of 2 and 5
                            // give a delay of 5.
                            triggerConfiguration.Delay = Math.Max(triggerConfiguration.Delay, currCondition.DelayValue);
                            break;
                    }
                }
                return true;

            }
            triggerConfiguration.Active = false;
            return false;
        }

        /// <summary>
        /// Ends reading on the platform reader; it reports exceptions instead of throwing and
        /// returns false when the accessor or reader is missing.
        /// </summary>
        private bool RedeemParameterReader()
        {
            bool success = false;
            try
            {
                if (m_PlatformAccessor != null)
                {
                    IDsVariableReader variableReader = m_PlatformAccessor.ReadAccess;
                    if (variableReader != null)
                    {
                        variableReader.EndReading();
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
            }
            return success;
        }

        #region IDataAcquisition Interface
        public event DataAcquisitionErrorHandler DataAcquisitionError;

        /// <summary>
        /// Starts only with a valid accessor; the result tells whether the reader and polling
        /// thread were started.
        /// </summary>
        public bool StartDataAcquisition()
        {
            if ((m_PlatformAccessor != null) && (m_PlatformAccessor.IsValid() == true))
            {
                return StartReadThread();
            }
            return false;
        }

        /// <summary>
        /// Does nothing and returns false without a valid accessor, leaving the run flag and any
        /// running poll loop as they are.
        /// </summary>
        public bool StopDataAcquisition()
        {
            if ((m_PlatformAccessor != null) && (m_PlatformAccessor.IsValid() == true))
            {
                return StopReadThread();
            }
            return false;
        }

        /// <summary>
        /// Reports Active from the moment a start succeeds until StopReadThread clears the run
        /// flag.
        /// </summary>
        public DataAcquisitionState DataAcquisitionState
        {
            get
            {
                if (m_bRunThread == true)
                {
                    return DataAcquisitionState.Active;
                }
                return DataAcquisitionState.NotActive;
            }
        }
        #endregion
    }
}
