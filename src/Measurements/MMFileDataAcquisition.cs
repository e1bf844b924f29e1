/*
 * Polls a ring buffer of measurement rows in a named shared memory map on a background thread and
 * passes them to the measurement manager, with an optional start trigger and stop trigger.
 * StartRead resets the trigger flags and starts ReadData. Every 50 ms ReadData reads the writer's
 * offset from the map's first four bytes, then reads rows from its own offset up to it and groups
 * their values per content ID. Each batch goes through ThreadInvoker to
 * SubmitNewMeasurementDataAsDelegate, which forwards and commits it. Failures and five seconds
 * without data are raised as DataAcquisitionError; StopRead only clears the flag that the loop
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Messages;
using static torneTec.ModelDesk.PlotManagerInterfaces.ISignal;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    /// <summary>
    /// Keeps all reader and trigger state in fields. The worker thread writes them while reading,
    /// and StartRead resets them before each new thread starts.
    /// </summary>
    public class MMFileDataAcquisition : IDataAcquisition
    {
        #region Members
        /// <summary>
        /// Set by StartRead and cleared by StopRead. The worker checks it once per poll, and
        /// DataAcquisitionState reports it without checking whether the thread is still alive.
        /// </summary>
        bool runThread;

        /// <summary>
        /// Compared with the decimal string of each row's content ID. Only an empty string disables
        /// the start trigger, so a null value still enables it.
        /// </summary>
        string contentIDOfStartTrigger = string.Empty;

        ITriggerManager triggerManager;

        IMeasurementManager measurementManager;

        IMessageWrapperExt messageWrapper;

        Thread readDataThread;

        /// <summary>
        /// A null list or an empty list disables the stop trigger.
        /// </summary>
        IList<string> contentIDsOfStopTrigger;

        /// <summary>
        /// The two enabled flags are worked out in StartRead from the IDs given to
        /// SetTriggerConditions. Later calls to SetTriggerConditions have no effect on a running
        /// thread.
        /// </summary>
        bool startTriggerEnabled = false;
        bool stopTriggerEnabled = false;
        /// <summary>
        /// startTriggerConditionMet starts as true when no start trigger is set, so data flows from
        /// the first poll.
        /// </summary>
        bool startTriggerConditionMet = false;
        bool stopTriggerConditionMet = false;

        /// <summary>
        /// Passed to CheckTriggerCondition on every submit. It becomes BEING_PLOTTED when the start
        /// row is seen and STOP_TRIGGER_RECEIVED when a later time step follows the stop row.
        /// </summary>
        TriggerState triggerState = TriggerState.NONE;
        /// <summary>
        /// Ensures the waiting message is shown once per start, not once per 50 ms poll.
        /// </summary>
        bool triggerWaitingOnStartConditionMessageShown = false;
        /// <summary>
        /// Time stamp of the step that held the stop trigger row. Rows of that same step are still
        /// read after the stop condition is met.
        /// </summary>
        double stopTriggerTimeStamp = 0;
        #endregion

        #region Constructor
        public MMFileDataAcquisition(ITriggerManager triggerManager, IMeasurementManager measurementManager, IMessageWrapperExt messageWrapper)
        {
            this.triggerManager = triggerManager;
            this.measurementManager = measurementManager;
            this.messageWrapper = messageWrapper;
        }

        /// <summary>
        /// Stores the trigger IDs that StartRead evaluates, so this must be called before StartRead
        /// to affect that run.
        /// </summary>
        public void SetTriggerConditions(string contentIDOfStartTrigger, IList<string> contentIDsOfStopTrigger)
        {
            this.contentIDsOfStopTrigger = contentIDsOfStopTrigger; 
            this.contentIDOfStartTrigger = contentIDOfStartTrigger;
        }
        #endregion

        #region IDataAcquisition Members

        public event DataAcquisitionErrorHandler DataAcquisitionError;

        public bool StartDataAcquisition()
        {
            return StartRead();
        }

        public bool StopDataAcquisition()
        {
            return StopRead();
        }

        public DataAcquisitionState DataAcquisitionState
        {
            get
            {
                // True from StartRead until StopRead, even if the worker ended early on an error.
                if (this.runThread)
                    return DataAcquisitionState.RUNNING;

                return DataAcquisitionState.STOPPED;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Notifies the measurement and trigger managers first. If a later step throws, those calls
        /// have already happened, the exception is submitted as a message and false is returned.
        /// </summary>
        private bool StartRead()
        {
            bool retVal = false;
            try
            {
                measurementManager.OnBeginPlotting();
                triggerManager.TriggerStarted();
                if (InitializeSignals())
                {
                    this.runThread = true;
                    // Without a start trigger the start condition counts as met at once; with one,
                    // rows are held back until it is seen.
                    startTriggerEnabled = (contentIDOfStartTrigger != string.Empty);
                    startTriggerConditionMet = !startTriggerEnabled;

                    // With a null list the comparison is null > 0, which is false, so the stop
                    // trigger is disabled.
                    stopTriggerEnabled = contentIDsOfStopTrigger?.Count > 0;

                    stopTriggerConditionMet = false;
                    triggerWaitingOnStartConditionMessageShown = false;
                    triggerState = TriggerState.NONE;
                    stopTriggerTimeStamp = 0;

                    // Setting readDataThread to the new thread makes any older worker still
                    // polling see that it is no longer current and exit.
                    readDataThread = new Thread(new ThreadStart(ReadData));
                    readDataThread.Start();
                    retVal = true;
                }
            }
            catch (Exception excp)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(excp.GetType().FullName, excp.Source, excp.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Marks each measurement's signals readable at their index in the model structure, which
        /// is their position in the collector's rows; this method always returns true.
        /// </summary>
        private bool InitializeSignals()
        {
            foreach (IMeasurement measurement in measurementManager.SimulationMeasurements)
            {
                foreach (ISignal signal in measurement.MeasurementSignalList.Values)
                {
                    signal.IsAvailableForDAQ = true;
                    signal.DataAcquisitionIndex = signal.InitialArrayPosition;
                }
            }

            return true;
        }

        private bool StopRead()
        {
            try
            {
                // Only clears the flag; the thread ends after its current poll of at most about 50
                // ms plus one read, and it is not joined here. A start before then hands
                // readDataThread to the new thread, and the old one ends at its next poll.
                this.runThread = false;

                // The flag is already cleared at this point, so if this throws, false is returned
                // even though the worker will still stop.
                triggerManager.TriggerStoped();
            }
            catch (Exception excp)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(excp.GetType().FullName, excp.Source, excp.Message));
                return false;
            }
            return true;
        }

        public void SubmitNewMeasurementDataAsDelegate(Dictionary<uint, IMeasurementDataMMFile> measurementDataContainer)
        {
            // Manager calls and the commit happen only for a non-empty batch, but the trigger
            // state is always passed on. A stop-triggered batch may hold no rows.
            if (0 < measurementDataContainer.Count)
            {
                foreach (var measurement in measurementDataContainer.Values)
                {
                    measurementManager.SubmitMeasurementDataByContentID(measurement.ContentID, measurement.SimulationTimeStamps, measurement.SignalValues);
                }
                measurementManager.CommitMeasuremntData();
            }
            measurementManager.CheckTriggerCondition(triggerState);
        }

        private void ReadData()
        {
            // https://learn.microsoft.com/en-us/dotnet/standard/io/how-to-use-a-memory-mapped-file-for-interprocess-communication#example

            MemoryMappedFile memoryMappedFile = null;
            // Reset whenever data is submitted or while waiting on a start trigger. Five seconds
            // without a reset raises NO_DATA_RECEIVED.
            DateTime watchdogTime = DateTime.Now;
            // Offset 0 holds the writer's uint offset, so rows begin at byte 4. firstIndex is the
            // reader's offset and lastIndex is the writer's.
            uint firstIndex = sizeof(uint);
            uint lastIndex = sizeof(uint);
            // -1 makes the first row always count as the start of a new time step.
            double lastUpdateTime = -1;

            Dictionary<uint, IMeasurementDataMMFile> measurementDataContainer = new Dictionary<uint, IMeasurementDataMMFile>();

            try
            {
                // If opening fails, the error is raised and the map stays null. If the loop then
                // runs, CreateViewStream throws and the outer catch also raises DAQ_ERROR.
                memoryMappedFile = MemoryMappedFile.OpenExisting("Local\\E1043B0F-B0C6-4f41-A3DF-F9C5320DB844", MemoryMappedFileRights.ReadWrite);
            }
            catch
            {
                ThreadInvoker.Invoke(new DataAcquisitionErrorHandler(RaiseDataAcquisitionError), new object[] { this, DataAcquisitionErrorType.OTHER_ERROR });
            }

            try
            {
                bool submitMeasurements = false;
                // Ends when runThread is cleared or when a newer StartRead has replaced
                // readDataThread.
                while (runThread && readDataThread == Thread.CurrentThread)
                {
                    bool canReadMeasurement = false;
                    bool triggerConditionFound = false;

                    // A fresh 20 MiB view (20 × 1024 × 1024 bytes) is opened on each poll and
                    // disposed at the end of it.
                    using (Stream memoryMappedFileStream = memoryMappedFile.CreateViewStream(0, 20971520))
                    {
                        // Use a BinaryReader to read from the stream.
                        BinaryReader measurementReader = new BinaryReader(memoryMappedFileStream);

                        // The writer's offset is read once per poll, so rows written after this
                        // point are read on the next poll.
                        lastIndex = measurementReader.ReadUInt32();

                        const int sizeIndex = sizeof(uint);
                        // From maxIndex (20971516) onward, no four-byte length field fits before
                        // the end of the view.
                        uint maxIndex = 20971520 - sizeIndex;

                        // read row by row
                        do
                        {
                            // Equal offsets mean the reader has caught up. A reader offset beyond
                            // the writer's means the writer has wrapped around to the start of the
                            // buffer.
                            if (firstIndex < lastIndex)
                            {
                                canReadMeasurement = true;
                            }
                            else if (firstIndex == lastIndex)
                            {//no new data
                                canReadMeasurement = false;
                            }
                            else //(firstIndex > lastIndex)
                            {
                                // For example, with firstIndex 20000000 and lastIndex 1000, a
                                // nonzero length means rows remain before the end. A zero length
                                // marks the end, so reading restarts at 4 and continues up to
                                // 1000.
                                if (firstIndex < maxIndex)
                                {
                                    // look at the length info
                                    measurementReader.BaseStream.Position = firstIndex;
                                    uint length = measurementReader.ReadUInt32();
                                    // After a wrap to 4, reading starts in the same pass without
                                    // comparing the new offset with lastIndex again.
                                    if (length == 0)//null
                                    {
                                        canReadMeasurement = true;
                                        firstIndex = sizeof(uint);
                                    }
                                    else
                                    {
                                        canReadMeasurement = true;
                                    }
                                }
                                else
                                {
                                    // With no room left for a length field, reading wraps to the
                                    // first row.
                                    canReadMeasurement = true;
                                    firstIndex = sizeof(uint);
                                }
                            }
                            if (canReadMeasurement)
                            {
                                //move position to row begin and read everything
                                measurementReader.BaseStream.Position = firstIndex;
                                // Each row has a 24-byte header: length, content ID, value count,
                                // data type and time stamp. Then come count doubles. The offset
                                // advances by the row's own length, so a row of length 48 moves it
                                // 48 bytes.
                                uint length = measurementReader.ReadUInt32();
                                uint contentID = measurementReader.ReadUInt32();
                                int size = measurementReader.ReadInt32();
                                int dataType = measurementReader.ReadInt32();
                                double timeStamp = measurementReader.ReadDouble();

                                // A change of time stamp marks the first row of a new simulation
                                // step.
                                if (timeStamp != lastUpdateTime)
                                {
                                    // first row of new simulation step
                                    // clear local container in case trigger does not apply
                                    if (startTriggerEnabled && !startTriggerConditionMet)
                                    {
                                        // While waiting on the start trigger, only the current
                                        // step's rows are kept. This way the step that holds the
                                        // trigger row is the first one submitted.
                                        measurementDataContainer.Clear();
                                    }

                                    lastUpdateTime = timeStamp;
                                }


                                // check start trigger condition
                                if (startTriggerEnabled)
                                {
                                    if (contentID.ToString() == contentIDOfStartTrigger)
                                    {
                                        // Only the row's content ID and data type are checked
                                        // here; its values are not read before the condition is
                                        // set.
                                        if (dataType == (int)DataTypes.BOOLEAN || dataType == (int)DataTypes.ENUM)
                                        {
                                            if (!startTriggerConditionMet)
                                            {
                                                messageWrapper.Submit(new IDS_TRIGGER_START_CONDITION_MET());
                                            }

                                            startTriggerConditionMet = true;

                                            // The trigger state is set again for every matching
                                            // row, while the message appears only on the first
                                            // one.
                                            triggerState = TriggerState.BEING_PLOTTED;
                                        }
                                    }
                                }

                                // check stop trigger condition
                                if (stopTriggerEnabled && startTriggerConditionMet && !stopTriggerConditionMet)
                                {
                                    string stopTriggerID = contentID.ToString();
                                    if (contentIDsOfStopTrigger.Contains(stopTriggerID))
                                    {
                                        // The stop condition can be met only once per run, because
                                        // the check above requires it not yet to be met.
                                        if (dataType == 4)
                                        {
                                            if (!stopTriggerConditionMet)
                                            {
                                                messageWrapper.Submit(new IDS_TRIGGER_STOP_CONDITION_MET());
                                            }
                                            stopTriggerConditionMet = true;
                                            triggerConditionFound = true;
                                        }
                                    }
                                }

                                //check measurement container for current contentId.
                                IMeasurementDataMMFile measurementData;
                                // The entry for this content ID is created before the stop check
                                // below, so a row that ends the read still leaves an entry with no
                                // values in the batch.
                                measurementDataContainer.TryGetValue(contentID, out measurementData);
                                if (null == measurementData)
                                {
                                    measurementData = new MeasurementDataMMFile(contentID, size);
                                    measurementDataContainer.Add(contentID, measurementData);
                                }

                                if (triggerConditionFound)
                                {
                                    // trigger measurement point itself is already part of measurement.
                                    stopTriggerTimeStamp = timeStamp;
                                    triggerConditionFound = false;
                                }
                                else if (stopTriggerConditionMet && (stopTriggerTimeStamp != timeStamp))
                                {
                                    // not at trigger timestamp anymore -> stop.
                                    triggerState = TriggerState.STOP_TRIGGER_RECEIVED;
                                    // Leaves the do-while without advancing firstIndex, so the
                                    // first row of the later step stays unread. Each later poll
                                    // stops at that same row.
                                    break;
                                }

                                // read for the number of entries to actuall 
                                List<double> data = new List<double>();
                                // Reads exactly the row's count of values; the position then sits
                                // at the end of the row's data.
                                for (int i = 0; i < size; i++)
                                {
                                    data.Add(measurementReader.ReadDouble());
                                }
                                if (null != measurementData)
                                {
                                    measurementData.AddMeasurement(timeStamp, data);
                                }
                                else
                                {
                                    ThreadInvoker.Invoke(new DataAcquisitionErrorHandler(RaiseDataAcquisitionError), new object[] { this, DataAcquisitionErrorType.DAQ_ERROR });
                                    canReadMeasurement = false;
                                }

                                // after reading update indices
                                firstIndex += length;
                            }//end if canRead
                        } while (canReadMeasurement);

                        // Nothing is submitted while the start trigger is still awaited. Once the
                        // stop condition is met, each poll submits even without new rows.
                        if (!startTriggerEnabled || startTriggerConditionMet)
                        {
                            if ((0 < measurementDataContainer.Count) || stopTriggerConditionMet)
                            {
                                ThreadInvoker.Invoke(new SubmitNewMeasurementDataAsDelegate(SubmitNewMeasurementDataAsDelegate), new object[] { measurementDataContainer });
                                submitMeasurements = true;
                                // The container is cleared after the invoke returns, so the next
                                // poll starts a new batch.
                                measurementDataContainer.Clear();
                            }
                            else
                            {
                                submitMeasurements = false;
                            }
                        }
                        else
                        {
                            submitMeasurements = false;
                        }
                    }//end using

                    // Check watch dog !submitMeasurements
                    if (!submitMeasurements)
                    {
                        // Resetting the watchdog while awaiting the start trigger keeps a long
                        // wait from being reported as missing data.
                        if (startTriggerEnabled && !startTriggerConditionMet)
                        {// Trigger mode --> messages
                            if (!triggerWaitingOnStartConditionMessageShown)
                            {
                                triggerWaitingOnStartConditionMessageShown = true;
                                messageWrapper.Submit(new IDS_TRIGGER_WAITING_ON_START_CONDITION()); // Wait for trigger.
                            }
                            watchdogTime = DateTime.Now;
                        }
                        else if (5000 <= (DateTime.Now - watchdogTime).TotalMilliseconds)
                        {// No trigger mode / after start&stop trigger condition met
                            // After the five-second alarm the timer restarts, so the alarm repeats
                            // about every five seconds until data arrives.
                            ThreadInvoker.Invoke(new DataAcquisitionErrorHandler(RaiseDataAcquisitionError), new object[] { this, DataAcquisitionErrorType.NO_DATA_RECEIVED });
                            watchdogTime = DateTime.Now;
                        }
                    }
                    else// received data = Watchdog reset
                    {
                        watchdogTime = DateTime.Now;
                    }
                    // Sets the polling rate: each cycle reads all available rows and then waits 50
                    // ms.
                    Thread.Sleep(50);
                }
            }
            catch (Exception)
            {
                // Any exception in the loop ends this thread after DAQ_ERROR is raised; runThread
                // is not changed here.
                ThreadInvoker.Invoke(new DataAcquisitionErrorHandler(RaiseDataAcquisitionError), new object[] { this, DataAcquisitionErrorType.DAQ_ERROR });
            }
            finally
            {
                // Runs on every exit path, including when the map never opened.
                memoryMappedFile?.Dispose();
            }
        }

        private void RaiseDataAcquisitionError(object sender, DataAcquisitionErrorType type)
        {
            // Raised on whichever thread ThreadInvoker dispatches it to, with this instance passed
            // as sender.
            if (this.DataAcquisitionError != null)
            {
                this.DataAcquisitionError(sender, type);
            }
        }
        #endregion
    }
}
