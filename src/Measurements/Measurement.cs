using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using torneTec.ValueStoreKernelLib3;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Utils;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManager.Measurements
{

    #region class Measurement
    /// <summary>
    /// class Measurement
    /// </summary>
	public class Measurement : IMeasurement
	{
        #region Fields

        #region Private
        private string m_measurementName;
        
        private string m_BaseTracePath = string.Empty;

        private string m_measurementNameWithInstanceNumber;
        private Guid m_measurementId;

        private IMeasurementCondition m_measurementCondition = new MeasurementCondition();
        //true if measurement is open
        private bool m_IsOpen;

        //ContentID of the plotter instrument
        private string m_ContentID;

        private MeasurementType m_measurementType;

        // signals which are assignable to the main y axis
        private ISignalCollection m_YAxisSignalCollection;

        // signals which are assignable to the main x axis
        private ISignalCollection m_XAxisSignalCollection;

        // collection of value stores that contain values of measurement signals
        private Dictionary<ISignal, ValueStoreClass> m_measurementValueStores;

        // collection of value stores that contain time stamps of measurement signals
        private Dictionary<ISignal, ValueStoreClass> m_timebufferValueStores;
        
        // collection of signals which are to be measured ("connected" signals)
        private SortedList<int, ISignal> m_measurementSignals;

        /// <summary>
        /// Default sampling period in the same unit as the values set through SamplingPeriod; 0.001
        /// gives 1000 samples per unit.
        /// </summary>
        private double m_SamplingPeriod = 0.001;

        private IMessageWrapperExt m_MessageWrapper;
        private ISignal m_TimeAxisSignal;

        //time it was started or time it was stopped
        private DateTime m_StartTimeStamp = DateTime.MinValue;
        /// <summary>
        /// MinValue marks a time that has not been set.
        /// </summary>
        private DateTime m_StopTimeStamp = DateTime.MinValue;
        private string m_ApplicationName = string.Empty;
        private string m_ModelComponentName = string.Empty;

        private Utils.SignalEqualityComparer m_signalComparer = new Utils.SignalEqualityComparer();

        /// <summary>
        /// Used to store Tracepaths in a Hashtable
        /// </summary>
        private Hashtable nodeHashTable = new Hashtable();

        private ISerializationHelper m_SerializationHelper;
        #endregion // Private
        #endregion // Fields

        #region Events
        public event NotifySignalChangedHandler OnSignalAdded;
        public event NotifySignalChangedHandler OnSignalRemoved;
        #endregion // Events

        #region Construction
        /// <summary>
        /// constructor of class Measurement
        /// </summary>
        public Measurement(string measurementName, MeasurementType measurementType, ISerializationHelper serializationHelper, IMessageWrapperExt messageWrapper)
		{
            m_YAxisSignalCollection = new SignalCollection();
            m_XAxisSignalCollection = new SignalCollection();

            // Both value-store maps compare keys with m_signalComparer, so lookups and removals
            // match signals by that comparer rather than by reference.
            m_timebufferValueStores = new Dictionary<ISignal, ValueStoreClass>(0, m_signalComparer);
            m_measurementValueStores = new Dictionary<ISignal, ValueStoreClass>(0, m_signalComparer);
            // Keyed by InitialArrayPosition, so two signals with the same position share one entry
            // and one pair of reference counts.
            m_measurementSignals = new SortedList<int, ISignal>();
            m_measurementId = Guid.NewGuid();

            m_measurementType = measurementType;
            m_SerializationHelper = serializationHelper;
            
            m_MessageWrapper = messageWrapper;
            m_measurementName = measurementName;
            m_measurementNameWithInstanceNumber = measurementName;
		}
        #endregion // Construction
        #region Operations

        #region public

        public string Name
        {
            get
            {
                return m_measurementName;
            }
            set
            {
                m_measurementName = value;
            }
        }
        public string NameWithInstanceNumber
        {
            get
            {
                return m_measurementNameWithInstanceNumber;
            }
            set
            {
                m_measurementNameWithInstanceNumber = value;
            }
        }
        public SortedList<int, ISignal> MeasurementSignalList
        {
            get
            {
                return m_measurementSignals;
            }
        }
        public bool IsOpen
        {
            get
            {
                return m_IsOpen;
            }
        }
        /// <summary>
        /// Checks if the measurement is active means if a measurement signals is attached
        /// </summary>
        public bool HasConnectedSignals
        {
            get
            {
                // A signal counts as connected while its measurement count or its trigger count is
                // above zero.
                return ConnectedSignals.Count > 0;
            }
        }
        public int[] MeasurementSignals
        {
            get
            {
                int[] arr = new int[m_measurementSignals.Count];
                for(int i = 0; i < m_measurementSignals.Count; ++i)
                {
                    arr[i] = m_measurementSignals.Keys[i];
                }
                return arr;
            }
        }
        /// <summary>
        /// Produces one flag per Y-axis collection index, 1 when a connected signal has that
        /// position; for example three signals with position 1 connected give "[0, 1, 0]".
        /// </summary>
        public string MeasurementSignalsString
        {
            get
            {
                IList<int> signalIndices = this.ConnectedSignalIndices;
                string str = "[";
                // Positions are compared to loop indices, so connected signals whose positions
                // fall outside 0 to Count-1 are not shown.
                for (int i = 0; i < SignalCollection.Count; ++i)
                {
                    if (signalIndices.Contains(i))
                    {
                        str += "1, ";
                    }
                    else
                    {
                        str += "0, ";
                    }
                }
                // Trimming removes the last comma and space; an empty collection yields "[]".
                str = str.Trim().TrimEnd(',');
                str += "]";
                return str;
            }
        }
        /// <summary>
        /// Lists the signals that own a time store, not the X-axis collection.
        /// </summary>
        public List<ISignal> XAxisSignals
        {
            get
            {
                List<ISignal> list = new List<ISignal>();

                foreach (ISignal signal in m_timebufferValueStores.Keys)
                {
                    list.Add(signal);
                }
                return list;
            }
        }
        /// <summary>
        /// Lists every signal in the measurement list, including ones held only as triggers.
        /// </summary>
        public List<ISignal> YAxisSignals
        {
            get
            {
                List<ISignal> list = new List<ISignal>();

                foreach (ISignal signal in m_measurementSignals.Values)
                {
                    list.Add(signal);
                }
                return list;
            }
        }
        public ISignalCollection SignalCollection
        {
            get
            {
                return m_YAxisSignalCollection;
            }
            set
            {
                m_YAxisSignalCollection = value;
            }
        }
        public Guid MeasurementID
        {
            get
            {
                return m_measurementId;
            }
        }
       public MeasurementType MeasurementType
        {
            get
            {
                return m_measurementType;
            }
        } 
        public DateTime StartTimeStamp
        {
            get
            {
                return m_StartTimeStamp;
            }
            set
            {
                m_StartTimeStamp = value;
            }
        }
        public DateTime StopTimeStamp
        {
            get
            {
                return m_StopTimeStamp;
            }
            set
            {
                m_StopTimeStamp = value;
            }
        }
        public string BaseTracePath
        {
            get
            {
                return m_BaseTracePath;
            }
            set
            {
                m_BaseTracePath = value;
            }
        }

        /// <summary>
        /// The condition of the measurement. Represents the current test setup.
        /// </summary>
        public IMeasurementCondition MeasurementCondition
        {
            get
            {
                return m_measurementCondition;
            }
        }

        /// <summary>
        /// Represents the period of the sampling which takes place for the measurement signals.
        /// </summary>
        public double SamplingPeriod
        {
            get
            {
                return m_SamplingPeriod;
            }
            set
            {
                m_SamplingPeriod = value;
            }
        }
        
        public string ContentID
        {
            get
            {
                return m_ContentID;
            }
            set
            {
                m_ContentID = value;
            }
        }

        public string ApplicationName
        {
            get
            {
                return m_ApplicationName;
            }
            set
            {
                m_ApplicationName = value;
            }
        }

        public string ModelComponentName
        {
            get
            {
                return m_ModelComponentName;
            }
            set
            {
                m_ModelComponentName = value;
            }
        }

        /// <summary>
        /// Creates a new signal collection for y axis assignment
        /// </summary>
        /// <returns>a new signal collection</returns>
        public ISignalCollection NewSignalCollection(string name)
        {
            return new SignalCollection(name);
        }

		/// <summary>
		/// Method open()
        /// Opens a measurement 
		/// </summary>
        /// <returns>
        /// <para>false, if open failed</para>
        /// <para>true, if open succeeded</para>
        /// </returns>
        public bool Open()
		{
            bool opened = false;
            // Any other measurement type leaves opened false, so the measurement is reported as
            // closed.
            switch (m_measurementType)
            {
                case MeasurementType.Command:
                    {
                        // A command measurement counts as opened only when its Y-axis collection
                        // already holds signals; otherwise Open returns false without a message.
                        if (SignalCollection.Count > 0)
                        {
                            opened = true;
                        }
                        break;
                    }
                case MeasurementType.File:
                    {
                        string path = m_SerializationHelper.GenerateAbsoluteFilePath(FileTypes.MAT, this.Name, null, ScopeType.Run);
                        // A missing or inconsistent file shows a message and leaves the
                        // measurement closed.
                        if (File.Exists(path))
                        {
                            MATFileSerializer matFileSerializer = new MATFileSerializer();
                            //check the consistency of the mat file
                            if (matFileSerializer.CheckConsistency(path))
                            {
                                matFileSerializer.Deserialize(path, this);
                                opened = true;
                            }
                            else
                            {
                                m_MessageWrapper.Submit(new IDS_CONSISTENCY_ERROR(this.Name), DialogResultCode.OK);
                            }
                        }
                        else
                        {
                            m_MessageWrapper.Submit(new IDS_FILE_NOT_FOUND(this.Name), DialogResultCode.OK);
                        }

                        break;
                    }

            }
            m_IsOpen = opened;

            return opened;
		}

        /// <summary>
        /// Closes the measurment if it has no signal attached
        /// </summary>
        /// <param name="options">How to deal with measurement signals attached to the measurement, that will be closed.</param>
        /// <returns>
        /// <para>true, if closing was successful</para>
        /// <para>false, if closing failed</para>
        /// </returns>
        public bool Close(CloseOptions options)
        {
            // Without the Force flag a measurement that still has connected signals is not closed;
            // the user is shown the full paths of those signals, one per line.
            if(ConnectedSignals.Count > 0 && (options & CloseOptions.Force) != CloseOptions.Force )
            {
                string info = string.Empty;
                foreach(ISignal signal in ConnectedSignals )
                {
                    info = info + signal.FullPath + "\n";
                }
                m_MessageWrapper.Submit(new IDS_MEASUREMENT_SIGNALS_CONNECTED(info), DialogResultCode.OK);

                return false;
            }
            // Errors while clearing are swallowed, so the measurement is always marked closed and
            // reported as closed once this point is reached.
            try
            {
                m_YAxisSignalCollection.Clear();
                // The reference counts on the removed signals are left as they are; only the list
                // that held them is cleared.
                m_measurementSignals.Clear();
                UninitializeValueStores();
            }
            catch
            {
            }

            m_IsOpen = false;

            return true;
        }
        #region public signal methods

        /// <summary>
        /// Counts up the measurment signal reference
        /// </summary>
        public void AddMeasurementSignal(ISignal signal)
        {
            //check if the count in the sorted list already has a copy from the same signal            
            int index = signal.InitialArrayPosition;
            ISignal readSignal = null;
            // A signal already present by position is counted on the stored instance, not on the
            // passed one; the passed instance then keeps its old count.
            if (m_measurementSignals.TryGetValue(index, out readSignal))
            {
                readSignal.MeasurementCount++;
            }
            else
            {
                // Setting the count to 1 overwrites any MeasurementCount the new signal carried
                // in, so a fresh entry always starts with one measurement reference.
                signal.MeasurementCount = 1;
                m_measurementSignals.Add(signal.InitialArrayPosition, signal);
            }

            //--- Logging ---
            int referenceCount = signal.TriggerCount + signal.MeasurementCount;

            m_MessageWrapper.LogfileWriteLine("Measurement:AddMeasurementSignal");
            m_MessageWrapper.LogfileWriteLine("|- Signal full path: " + signal.FullPath);
            m_MessageWrapper.LogfileWriteLine("|- Signal index: " + signal.InitialArrayPosition);
            m_MessageWrapper.LogfileWriteLine("|- Reference count: " + referenceCount);
            //---------------

            NotifySignalAdded(signal);
        }


        /// <summary>
        /// Counts up the trigger signal reference
        /// </summary>
        public void AddTriggerSignal(ISignal signal)
        {
            //check if the count in the sorted list already has a copy from the same signal
            int index = signal.InitialArrayPosition;
            ISignal readSignal = null;
            // Shares the same list and lookup as measurement references; one entry holds both a
            // trigger count and a measurement count.
            if (m_measurementSignals.TryGetValue(index, out readSignal))
            {
                readSignal.TriggerCount++;
            }
            else
            {
                signal.TriggerCount = 1;
                m_measurementSignals.Add(signal.InitialArrayPosition, signal);
            }

            //--- Logging ---
            int referenceCount = signal.TriggerCount + signal.MeasurementCount;

            m_MessageWrapper.LogfileWriteLine("Measurement:AddTriggerSignal");
            m_MessageWrapper.LogfileWriteLine("|- Signal full path: " + signal.FullPath);
            m_MessageWrapper.LogfileWriteLine("|- Signal index: " + signal.InitialArrayPosition);
            m_MessageWrapper.LogfileWriteLine("|- Reference count: " + referenceCount);
            //---------------

            NotifySignalAdded(signal);
        }

        /// <summary>
        /// Removes the a signal if no references are left
        /// </summary>
        public void RemoveMeasurementSignal(ISignal signal)
        {
            int index = signal.InitialArrayPosition;
            ISignal readSignal = null;
            // A signal whose position is not in the list is ignored with no message.
            if (m_measurementSignals.TryGetValue(index, out readSignal))
            {
                // Decrements without a lower bound; a remove with no matching add drives the count
                // below zero, and RemoveSignal then keeps the entry, since it needs both counts to
                // be exactly zero.
                readSignal.MeasurementCount--;
                RemoveSignal(readSignal);
            }
        }

        /// <summary>
        /// Removes the a signal if no references are left
        /// </summary>
        public void RemoveTriggerSignal(ISignal signal)
        {
            int index = signal.InitialArrayPosition;
            ISignal readSignal = null;
            if (m_measurementSignals.TryGetValue(index, out readSignal))
            {
                readSignal.TriggerCount--;
                RemoveSignal(readSignal);
            }
        }
        
        private void RemoveSignal(ISignal signal)
        {
            // The entry is dropped only when neither measurement nor trigger references remain;
            // for example after two AddMeasurementSignal calls and one AddTriggerSignal call, it
            // takes two measurement removals and one trigger removal.
            if (signal.MeasurementCount == 0 && signal.TriggerCount == 0)
            {
                ValueStoreClass valueStore = null;

                m_measurementSignals.Remove(signal.InitialArrayPosition);

                // Listeners are told before the value store is dropped, so a handler can still
                // reach the signal's data through GetValueStore during the event.
                NotifySignalRemoved(signal);

                //--- Logging ---
                m_MessageWrapper.LogfileWriteLine("Measurement:RemoveMeasurementSignal");
                m_MessageWrapper.LogfileWriteLine("|- Signal full path: " + signal.FullPath);
                m_MessageWrapper.LogfileWriteLine("|- Signal index: " + signal.InitialArrayPosition);

                // Signals with recorded data keep their value store after being disconnected so
                // the recorded values stay plottable; the time-axis store is never removed here.
                if (!signal.ContainsRecordedData)
                {
                    if (m_measurementValueStores.TryGetValue(signal, out valueStore))
                    {
                        m_MessageWrapper.LogfileWriteLine("|- ValueStore hash code: " + valueStore.GetHashCode());
                        m_measurementValueStores.Remove(signal);
                        valueStore = null;                        
                    }
                    else
                    {
                        m_MessageWrapper.LogfileWriteLine("|- ERROR: ValueStore not found! ERROR");
                    }
                }                
                //---------------
            }
        }

        private void NotifySignalAdded(ISignal signal)
        {
            if(OnSignalAdded != null)
                OnSignalAdded(this, signal);
        }

        private void NotifySignalRemoved(ISignal signal)
        {
            if(OnSignalRemoved != null)
                OnSignalRemoved(this, signal);
        }

		public ISignal FindSignal(string fullPath, SignalType type)
		{
			ISignal signal = null;
			// When both flags are set, a hit in the Y-axis collection replaces the X-axis result,
			// and a miss there keeps it.
			if ((SignalType.XAxis & type) == SignalType.XAxis)
			{
				signal = m_XAxisSignalCollection.FindSignalByFullPath(fullPath);
			}
			if ((SignalType.YAxis & type) == SignalType.YAxis)
			{
                signal = m_YAxisSignalCollection.FindSignalByFullPath(fullPath) ?? signal;
			}
			return signal;
		}

        /// <summary>
        /// Gets the ValueStore which represents the distinct measured data of the specified signal
        /// </summary>
        /// <returns>
        /// <para>valuestore of the specified signal, if data to Signal exists</para>
        /// <para>NULL, if no data to signal exists</para>
        /// </returns>
        public ValueStoreClass GetValueStore (ISignal signal)
        {
            ValueStoreClass valueStore = null;          
            // Creates the store lazily on first request, so every call for an unknown signal
            // allocates and registers a new store; callers never get null for a known or new
            // signal.
            if (!m_measurementValueStores.ContainsKey(signal))
            {                
                valueStore = new ValueStoreClass();

                if (valueStore != null)
                {
                    /// Use the Sample method with the given sample size, since the PlotManager signal provider does not support
                    /// retrieving samples by value or by block.
                    valueStore.Configure((int)DSDataFormat.DSBinFloat64Format, 1, signal.NumberOfValues);
                    
                    // Creating the data store also creates, or reuses, the time store of the
                    // signal's time-axis signal, so data and time stay linked through TimeAxis.
                    valueStore.TimeAxis = GetTimeAxisValueStore(signal.TimeAxisSignal);
                    m_measurementValueStores.Add(signal, valueStore);
                    
                    m_MessageWrapper.LogfileWriteLine("Measurement:GetValueStore");
                    m_MessageWrapper.LogfileWriteLine("|- ### Created new data ValueStore ###");
                    m_MessageWrapper.LogfileWriteLine("|- Signal full path: " + signal.FullPath);
                    m_MessageWrapper.LogfileWriteLine("|- Signal index: " + signal.InitialArrayPosition);
                    m_MessageWrapper.LogfileWriteLine("|- ValueStore hash code: " + valueStore.GetHashCode());
                    m_MessageWrapper.LogfileWriteLine("|- ValueStore size: " + signal.NumberOfValues);
                }
            }
            else
            {
                m_measurementValueStores.TryGetValue(signal, out valueStore);
            }

            return valueStore;
        }

        public ISignal GetSimulationTimeAxisSignal ()
        {
            // The generated time signal uses position -1 so it cannot collide with a real signal
            // position in the measurement list.
            if (m_TimeAxisSignal == null)
            {
                m_TimeAxisSignal = new Signal("TIMEBUFFER", m_measurementId);
                m_TimeAxisSignal.Description = "TIMEBUFFER";
                m_TimeAxisSignal.FullPath = "TIMEBUFFER";
                m_TimeAxisSignal.InitialArrayPosition = -1;
                m_TimeAxisSignal.Unit = string.Empty;
            }

            return m_TimeAxisSignal;
        }

        /// <summary>
        /// Gets the ValueStore which represents the simulation time reference to the measured data of the specified signal
        /// </summary>
        /// <returns>
        /// <para>time ValueStore of the specified signal, if data to Signal exists</para>
        /// <para>NULL, if no data to signal exists</para>
        /// </returns>
        public ValueStoreClass GetTimeAxisValueStore(ISignal signal)
        {
            ValueStoreClass valueStore = null;                 
            if (!m_timebufferValueStores.ContainsKey(signal))
            {
                valueStore = new ValueStoreClass();
                if (valueStore != null)
                {
                    valueStore.Configure((int)DSDataFormat.DSBinFloat64Format, 1, signal.NumberOfValues);
                    // Time stores have no time axis of their own.
                    valueStore.TimeAxis = null;
                    m_timebufferValueStores.Add(signal, valueStore);
                    // Every newly created time store replaces the cached time-axis signal, so
                    // GetSimulationTimeAxisSignal returns the signal of the most recently created
                    // time store.
                    m_TimeAxisSignal = signal;
                    
                    m_MessageWrapper.LogfileWriteLine("Measurement:GetTimeAxisValueStore");
                    m_MessageWrapper.LogfileWriteLine("|- ### Created new time ValueStore ###");
                    m_MessageWrapper.LogfileWriteLine("|- Signal full path: " + signal.FullPath);
                    m_MessageWrapper.LogfileWriteLine("|- Signal index: " + signal.InitialArrayPosition);
                    m_MessageWrapper.LogfileWriteLine("|- ValueStore hash code: " + valueStore.GetHashCode());
                    m_MessageWrapper.LogfileWriteLine("|- ValueStore size: " + signal.NumberOfValues);
                }
            }
            else
            {
                m_timebufferValueStores.TryGetValue(signal, out valueStore);
            }

            return valueStore;
        }
        
        /// <summary>
        /// Calls AppendDataToValueStore in vsKernel - only for simulation time
        /// </summary>
        public void AppendDataToTimeValueStore(ISignal signal, List<double> data)
        {
            AppendDataToTimeValueStore(signal, data.ToArray());
        }
        /// <summary>
        /// Calls AppendDataToValueStore in vsKernel - only for simulation time
        /// </summary>
        public void AppendDataToTimeValueStore(ISignal signal, double[] data)
        {
            ValueStoreClass valueStore = GetTimeAxisValueStore(signal);

            AppendDataToValueStore(valueStore, data);
        }
        
        /// <summary>
        /// Returns a list with the signals which miss path mappings
        /// </summary>
        public IList<ISignal> GetTracePathMappingSignals()
        {
            List<ISignal> SignalList = new List<ISignal>();

            //If we have at least one connected signal we can start with bulk trace path mapping
            if (HasConnectedSignals)
            {
                foreach (ISignal s in this.SignalCollection.Signals)
                {
                    if (!s.TracePathUpdated)
                    {
                        SignalList.Add(s);
                    }
                }

                //Sort the list ascending by index
                SignalList.Sort(CompareSignalsByInitialArrayPosition);
            }
            return SignalList;
        }

        /// <summary>
        /// Finds the appropriate valuestore to the specified signal and calls GetValueStore - Append
        /// </summary>
        public void AppendDataToValueStore(ISignal signal, List<double> data)
        {
            AppendDataToValueStore(signal, data.ToArray());
        }

        
        /// <summary>
        /// Finds the appropriate valuestore to the specified signal and calls GetValueStore - Append
        /// </summary>
        public void AppendDataToValueStore(ISignal signal, double[] data)
        {
            ValueStoreClass valueStore = GetValueStore(signal);
			
            AppendDataToValueStore(valueStore, data);
        }

        /// <summary>
        /// To restore the state after saving the measurement.
        /// </summary>
        public void CleanUpValueStores()
        {
            // Resets every store to the fixed default size after saving; this reconfigures rather
            // than removes, so signals keep their stores.
            foreach (ValueStoreClass valueStore in m_measurementValueStores.Values)
            {
                valueStore.Configure((int)DSDataFormat.DSBinFloat64Format, 1, PlotManagerConstants.VALUESTORE_SIZE);
            }

            foreach (ValueStoreClass valueStore in m_timebufferValueStores.Values)
            {
                valueStore.Configure((int)DSDataFormat.DSBinFloat64Format, 1, PlotManagerConstants.VALUESTORE_SIZE);
            }
        }

        /// <summary>
        /// Convert ContentID from string to uint.
        /// </summary>
        public uint GetContentIDAsUInt32()
        {
            // Throws if ContentID is null or not a plain unsigned integer.
            return uint.Parse(m_ContentID);
        }
        #endregion // public signal methods
       
        #region private

        /// <summary>
        /// Frees memory of valuestores
        /// </summary>
        private void UninitializeValueStores()
        {
            m_timebufferValueStores.Clear();
            m_measurementValueStores.Clear();
        }

        /// <summary>
        /// Sorting Visitor implementation compatible with delegate Comparison.
        /// Compares the initial array positions.
        /// </summary>
        /// <param name="x">firstItem</param>
        /// <param name="y">secondItem</param>
        private static int CompareSignalsByInitialArrayPosition(ISignal x, ISignal y)
        {
            int comparisonValue = 0;

            if (x.InitialArrayPosition > y.InitialArrayPosition)
            {

                comparisonValue = 1;
            }
            else if (x.InitialArrayPosition < y.InitialArrayPosition)
            {
                comparisonValue = -1;
            }

            return comparisonValue;
        }

        public void Uninitialize()
        {
            UninitializeValueStores();
        }
        #endregion // private
        #endregion // public

        #endregion // Operations
        #region Methods

        #region private

        /// <summary>
        /// Use this directly if valuestore or timestorage is known we do not haveto get it by calling GetValueStore or GetTimeValueStore
        /// </summary>
        /// <param name="valueStore">valuestorage</param>
        /// <param name="data">data to append</param>
        private void AppendDataToValueStore(ValueStoreClass valueStore, double[] data)
        {
            // A null store or null data is ignored without any message.
            if (valueStore != null && data != null)
            {
                // Stores that do not implement IValueStoreFast receive nothing; the data is
                // silently dropped.
                if (valueStore is IValueStoreFast)
                {
                    // Instead of using the default set of methods of the ValueStore, use the specialized method as below.
                    // It does the same as AddArrangement in terms of signature (ValueStoreClass), content (valid value, disabled block)
                    // and writability for PLT.
                    // In comparison, in case of an active simulation measurement, AppendArrangement is the faster method regarding
                    // data access with the traceserver since more signal values are read at once.
                    IValueStoreFast valueStoreFast = valueStore as IValueStoreFast;
                    // Appends the whole array in one call; the length passed is the element count,
                    // not the byte count.
                    valueStoreFast.Append8ByteArray(data.Length, data, Convert.ToInt32(DSDataFormat.DSBinFloat64Format));

                    m_MessageWrapper.LogfileWriteLine("Measurement:AppendDataToValueStore");
                    m_MessageWrapper.LogfileWriteLine("|- ValueStore hash code: " + valueStore.GetHashCode());
                    m_MessageWrapper.LogfileWriteLine("|- IndexOfFirstItem: " + valueStore.IndexOfFirstItem);
                    m_MessageWrapper.LogfileWriteLine("|- NumberOfMeasuredItems: " + valueStore.NumberOfMeasuredItems);

                    if (valueStore.TimeAxis != null)
                    {
                        ValueStoreClass timeVS = valueStore.TimeAxis as ValueStoreClass;
                        if (timeVS != null)
                        {
                            m_MessageWrapper.LogfileWriteLine("|- Time value store:");
                            m_MessageWrapper.LogfileWriteLine("    |- ValueStore hash code: " + timeVS.GetHashCode());
                            m_MessageWrapper.LogfileWriteLine("    |- IndexOfFirstItem: " + timeVS.IndexOfFirstItem);
                            m_MessageWrapper.LogfileWriteLine("    |- NumberOfMeasuredItems: " + timeVS.NumberOfMeasuredItems);
                        } 
                    }                    
                }
            }
        }

        #endregion // private

        /// <summary>
        /// Always returns true, even when the file is missing or inconsistent; only the message
        /// shows the failure, and IsOpen is not changed.
        /// </summary>
        public bool Deserialize()
        {
            string path = m_SerializationHelper.GenerateAbsoluteFilePath(FileTypes.MAT, this.Name, null, ScopeType.Run);
            if (File.Exists(path))
            {
                MATFileSerializer matFileSerializer = new MATFileSerializer();
                //check the consistency of the mat file
                if (matFileSerializer.CheckConsistency(path))
                {
                    matFileSerializer.Deserialize(path, this);
                }
                else
                {
                    m_MessageWrapper.Submit(new IDS_CONSISTENCY_ERROR(this.Name), DialogResultCode.OK);
                }
            }
            else
            {
                m_MessageWrapper.Submit(new IDS_FILE_NOT_FOUND(this.Name), DialogResultCode.OK);
            }
            return true;
        }
        #endregion // Methods
        #region Properties
        #region protected
        private IList<ISignal> ConnectedSignals
        {
            get
            {
                List<ISignal> signalList = new List<ISignal>();
                if (m_measurementSignals != null)
                {
                    foreach (ISignal s in m_measurementSignals.Values)
                    {
                        if (s.MeasurementCount > 0 || s.TriggerCount > 0)
                        {
                            signalList.Add(s);
                        }
                    }
                }
                return signalList;
            }
        }
        private IList<int> ConnectedSignalIndices
        {
            get
            {
                List<int> signalList = new List<int>();
                IList<ISignal> signals = this.ConnectedSignals;
                if (signals != null)
                {
                    foreach (ISignal signal in signals)
                    {
                        signalList.Add(signal.InitialArrayPosition);
                    }
                }
                return signalList;
            }
        }
        #endregion // protected
        #endregion // Properties
    }
    #endregion


    #region class MeasurementCondition
    /// <summary>
    /// class MeasurementCondition
    /// </summary>
    public class MeasurementCondition : IMeasurementCondition
    {
        private string m_productVersion = String.Empty;
        private string m_simulationModel = String.Empty;
        private string m_road = String.Empty;
        private string m_maneuver = String.Empty;
        private string m_trafficScenario = String.Empty;
        private string m_parameterSet = String.Empty;

        public string ProductVersion
        {
            get
            {
                return m_productVersion;
            }
            set
            {
                m_productVersion = value;
            }
        }
        public string SimulationModel
        {
            get
            {
                return m_simulationModel;
            }
            set
            {
                m_simulationModel = value;
            }
        }
        public string Road
        {
            get
            {
                return m_road;
            }
            set
            {
                m_road = value;
            }
        }
        public string Maneuver
        {
            get
            {
                return m_maneuver;
            }
            set
            {
                m_maneuver = value;
            }
        }
        public string TrafficScenario
        {
            get
            {
                return m_trafficScenario;
            }
            set
            {
                m_trafficScenario = value;
            }
        }
        public string ParameterSet
        {
            get
            {
                return m_parameterSet;
            }
            set
            {
                m_parameterSet = value;
            }
        }
    }
    #endregion

    #region class MeasurementDataMMFile
    /// <summary>
    /// Class for storing measurement data of simulation and import over a memory mapped file.
    /// The format how the data is stored in the memory mapped file refers to the trace file format verion 1.0.
    /// </summary>
    public class MeasurementDataMMFile : IMeasurementDataMMFile
    {
        /// <summary>
        /// The ID of the TraceServer ContentID to which the measurement is assigned
        /// </summary>
        protected uint contentID;
        /// <summary>
        /// The number of signals (without simulation time signal)
        /// </summary>
        protected int numberOfSignals;
        /// <summary>
        /// The list with the simulation time stamps for the measurement data
        /// </summary>
        protected List<double> simulationTimeStamps;
        /// <summary>
        /// The list of the lists with the signal values. The outer list has the size of numberOfSignals.
        /// </summary>
        protected ICollection<List<double>> signalValues;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contentID">The ContentID of the TraceServer to which this measurement data should belong</param>
        /// <param name="numberOfSignals">The number of signals which contain measurement data</param>
        public MeasurementDataMMFile(uint contentID, int numberOfSignals)
        {
            this.contentID = contentID;
            this.numberOfSignals = numberOfSignals;

            signalValues = new System.Collections.ObjectModel.Collection<System.Collections.Generic.List<double>>();

            // One empty value list per signal is created up front, so AddMeasurement can fill them
            // by index.
            for (int i = 0; i < numberOfSignals; i++)
            {
                signalValues.Add(new List<double>());
            }

            simulationTimeStamps = new List<double>();
        }

        public uint ContentID
        {
            get
            {
                return contentID;
            }
            set
            {
                contentID = value;
            }
        }

        public List<double> SimulationTimeStamps
        {
            get
            {
                return simulationTimeStamps;
            }
            set
            {
                simulationTimeStamps = value;
            }
        }

        public ICollection<List<double>> SignalValues
        {        
            get
            {
                return signalValues;
            }
        }


        /// <summary>
        /// Adds measurement data to the collections of simulation time stamps and signal values
        /// </summary>
        /// <param name="simulationTimeStamp">Simulation time stamp</param>
        /// <param name="signalValues">List of signal values. The number of values must be the same as numberOfSignals </param>
        /// <returns>"true" if everything goes well, otherwise "false"</returns>
        public bool AddMeasurement(double simulationTimeStamp, List<double> signalValues)
        {
            bool result = false;

            // A row whose value count differs from the signal count is rejected as a whole,
            // leaving time stamps and values unchanged; this keeps every list the same length as
            // the time stamp list.
            if (signalValues.Count == this.numberOfSignals)
            {
                this.simulationTimeStamps.Add(simulationTimeStamp);

                int n = 0;                
                // Values are matched to lists by iteration order of the collection, which keeps
                // insertion order here.
                foreach(List<double> list in this.signalValues)
                {
                    list.Add(signalValues[n]);
                    n++;
                }

                result = true;
            }

            return result;
        }
    }
    #endregion
    #region class MeasurementData
    public class MeasurementDataRT: IMeasurementDataRT
	{
		#region Fields
		#region Protected
		/// <summary>
		/// The ID of the measurement to which the data is assigned
		/// </summary>
		protected Guid measurementId;
		/// <summary>
		/// The number of signals (without simulation time signal)
		/// </summary>
		protected int numberOfSignals;
		/// <summary>
		/// The list with the simulation time stamps for the measurement data
		/// </summary>
		protected List<double> simulationTimeStamps;
		/// <summary>
		/// The list of the lists with the signal values. The outer list has the size of numberOfSignals.
		/// </summary>
		protected ICollection<List<double>> signalValues;
		#endregion // Protected
		#endregion // Fields

		#region Properties
		public Guid MeasurementID
		{
			get
			{
				return measurementId;
			}
			set
			{
				measurementId = value;
			}
		}

		public List<double> SimulationTimeStamps
		{
			get
			{
				return simulationTimeStamps;
			}
			set
			{
				simulationTimeStamps = value;
			}
		}

		public ICollection<List<double>> SignalValues
		{
			get
			{
				return signalValues;
			}
		}
		#endregion // Properties
		#region Constructors
		public MeasurementDataRT(Guid measurementId, int numberOfSignals)
		{
			this.measurementId = measurementId;
			this.numberOfSignals = numberOfSignals;

			// Unlike the memory-mapped variant, no per-signal lists are created here; callers add
			// one full list per signal with AddValuesOfOneSignal, and nothing checks that
			// numberOfSignals lists are added.
			signalValues = new System.Collections.ObjectModel.Collection<System.Collections.Generic.List<double>>();
		}

		#endregion // Constructors
		#region Methods
		/// <summary>
		/// Added alle values of one signal to the collection collection.
		/// </summary>
		/// <param name="signalValues">List of values of one measured signal. Has to be called after all signal values of one measured signal are added</param>
		public void AddValuesOfOneSignal(List<double> signalValues)
		{
			// The list is stored as given, not copied, so later changes by the caller show up
			// here.
			this.signalValues.Add(signalValues);
		}
		#endregion // Methods
	}
	#endregion // class MeasurementData
}
