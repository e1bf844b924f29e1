/*
 * Holds the metadata of one measured signal: name, unit, paths, limits, counters, data-acquisition
 * flags and its place in a signal tree. The constructor derives the unit from the name's last
 * bracketed text, seeds the value count from a constant and draws a fresh ID; most other values
 * are set later through properties. String getters hand out an empty string instead of null, and
 * Raster and Device hand out a placeholder name instead. Two signals count as equal when their
 * InitialArrayPosition matches.
 */
using System;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    [Serializable]
    public class Signal : ISignal
    {
        //---------------------------------------------
        // private members
        //---------------------------------------------

        private String m_Name = string.Empty;
        private String m_Unit = string.Empty;
        private String m_Description = string.Empty;
        private String m_FullPath = string.Empty;
        private String m_Device = string.Empty;
        private String m_DiplayIdentifier = string.Empty;
        /// <summary>
        /// The only value Equals compares, so it serves as the signal's identity in equality
        /// checks.
        /// </summary>
        private int m_InitialArrayPosition;
        /// <summary>
        /// Set by the real-time reader configuration to the signal's position among the
        /// DAQ-available signals of its own measurement, counting from zero again for each
        /// measurement.
        /// </summary>
        private int m_DataAcquisitionIndex;
        private String m_Raster = string.Empty;
        /// <summary>
        /// Default sampling period in seconds.
        /// </summary>
        private double m_SamplingPeriod = 0.001;
        private Guid m_MeasurementID = Guid.Empty;
        /// <summary>
        /// Null until assigned; the reader configuration and trace-path logging dereference it, so
        /// a signal offered for acquisition needs a trace path first.
        /// </summary>
        private ITracePath m_TracePath;
        private double m_MinWeak = 0;
        private double m_MaxWeak = 0;
        private double m_MinHard = 0;
        private double m_MaxHard = 0;
        private int m_Flags = 0;
        private int m_Downsampling;
        private int m_MeasurementCount = 0;
        private int m_TriggerCount = 0;
        private ISignal m_TimeAxisSignal;
        /// <summary>
        /// Defaults to true, so a new signal is registered with the variable reader unless this is
        /// cleared.
        /// </summary>
        private bool m_IsAvailableForDAQ = true;
        private bool m_ContainsRecordedData = false;
        /// <summary>
        /// Starts false; trace-path remapping sets it after updating the index once, and nothing in
        /// this class resets it.
        /// </summary>
        private bool m_TracePathUpdated = false;

        //---------------------------------------------
        // public members
        //---------------------------------------------

        internal Signal(String name, Guid measurementID)
        {
            m_Name = name;
            // GetUnit may return null, which the Unit getter turns into an empty string; for
            // "speed [km/h]" the unit becomes "km/h".
            m_Unit = GetUnit(name);
            m_MeasurementID = measurementID;
            // Every signal starts with the value-store size as its value count.
            NumberOfValues = PlotManagerConstants.VALUESTORE_SIZE;
            // Each instance gets a new ID, while ParentID starts as Guid.Empty, which matches no
            // SignalTreeNode ID since those also come from Guid.NewGuid.
            ID = Guid.NewGuid();
            ParentID = Guid.Empty;
            m_Flags = 0;
        }


        //---------------------------------------------
        // public properties
        //---------------------------------------------

        public byte BaseTypeSize
        {
            get
            {
                // Reports the size of a double, 8 bytes, which fits the byte return type.
                return sizeof(double);
            }
        }

        public String Description
        {
            get { return m_Description ?? ""; }
            set { m_Description = value; }
        }

        public int InitialArrayPosition
        {
            get { return m_InitialArrayPosition; }
            set { m_InitialArrayPosition = value; }
        }

        public int DataAcquisitionIndex
        {
            get { return m_DataAcquisitionIndex; }
            set { m_DataAcquisitionIndex = value; }
        }

        public ITracePath TracePath
        {
            get { return m_TracePath; }
            set { m_TracePath = value; }
        }


        public bool TracePathUpdated
        {
            get { return m_TracePathUpdated; }
            set { m_TracePathUpdated = value; }
        }

        public Guid MeasurementID
        {
            get { return m_MeasurementID; }
        }

        /// <summary>
        /// Read-only, so the name fixed in the constructor also fixes the unit derived from it
        /// unless Unit is set afterwards.
        /// </summary>
        public String Name { get { return m_Name ?? ""; } }


        public String FullPath
        {
            get { return m_FullPath ?? ""; }
            set { m_FullPath = value; }
        }

        public String Unit
        {
            get { return m_Unit ?? ""; }
            set { m_Unit = value; }
        }

        /// <summary>
        /// Returns a placeholder name when the value is empty or null, so callers never receive an
        /// empty raster.
        /// </summary>
        public String Raster
        {
            get
            {
                if (!string.IsNullOrEmpty(m_Raster))
                {
                    return m_Raster;
                }
                else
                {
                    return "Raster";
                }
            }
            set { m_Raster = value; }
        }


        /// <summary>
        /// Returns a placeholder when the value is empty or null, as Raster does.
        /// </summary>
        public String Device
        {
            get
            {
                if (!string.IsNullOrEmpty(m_Device))
                {
                    return m_Device;
                }
                else
                {
                    return "Device";
                }
            }
            set { m_Device = value; }
        }

        public String DiplayIdentifier
        {
            get { return m_DiplayIdentifier ?? ""; }
            set { m_DiplayIdentifier = value; }
        }


        public int Downsampling
        {
            get { return m_Downsampling; }
            set { m_Downsampling = value; }
        }

        public double MinWeak
        {
            get { return m_MinWeak; }
            set { m_MinWeak = value; }
        }

        public double MaxWeak
        {
            get { return m_MaxWeak; }
            set { m_MaxWeak = value; }
        }

        public double MinHard
        {
            get { return m_MinHard; }
            set { m_MinHard = value; }
        }

        public double MaxHard
        {
            get { return m_MaxHard; }
            set { m_MaxHard = value; }
        }

        public int Flags
        {
            get { return m_Flags; }
            set { m_Flags = value; }
        }

        public ISignal TimeAxisSignal
        {
            get { return m_TimeAxisSignal; }
            set { m_TimeAxisSignal = value; }
        }

        public int MeasurementCount
        {
            get { return m_MeasurementCount; }
            set { m_MeasurementCount = value; }
        }

        public int TriggerCount
        {
            get { return m_TriggerCount; }
            set { m_TriggerCount = value; }
        }

        public bool IsAvailableForDAQ
        {
            get { return m_IsAvailableForDAQ; }
            set { m_IsAvailableForDAQ = value; }
        }

        public bool ContainsRecordedData
        {
            get { return m_ContainsRecordedData; }
            set { m_ContainsRecordedData = value; }
        }

        /// <summary>
        /// Starts at PlotManagerConstants.VALUESTORE_SIZE from the constructor, not at zero.
        /// </summary>
        public int NumberOfValues { get; set; }

        public double SamplingPeriod
        {
            get { return m_SamplingPeriod; }
            set { m_SamplingPeriod = value; }
        }

        //---------------------------------------------
        // private methods
        //---------------------------------------------

        private String GetUnit(string variableName)
        {
            String unit = null;
            if (variableName != null)
            {
                if (variableName.Contains("[") && variableName.Contains("]"))
                {
                    // The last '[' and the last ']' are used, so with several brackets only the
                    // final pair counts: "a[x] [m]" gives "m".
                    int startIndex = variableName.LastIndexOf('[');
                    int endIndex = variableName.LastIndexOf(']');
                    // If the last ']' comes before the last '[', as in "v]x[", the unit stays
                    // null; "v[]" gives an empty string.
                    if (endIndex > startIndex)
                    {
                        unit = variableName.Substring(startIndex+1, endIndex-startIndex-1);
                    }
                }
            }
            return unit;
        }

        #region IEquatable<ISignal> Members

        /// <summary>
        /// Signals from different measurements that share an array position compare equal. This
        /// throws if other is null.
        /// </summary>
        public bool Equals(ISignal other)
        {
            return (InitialArrayPosition == other.InitialArrayPosition);
        }

        #endregion

        #region ITreeElement Members

        public Guid ID
        {
            // Only the constructor assigns it within this class, so the ID stays fixed once the
            // object is built.
            get;
            private set;
        }

        public Guid ParentID
        {
            get;
            set;
        }

        #endregion
    }
}
