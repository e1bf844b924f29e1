/*
 * Declares one measurement. It holds identity (MeasurementID, ContentID and names), a start and
 * stop time, a sampling period and the IMeasurementCondition it was taken under. Its signals are
 * kept in a SignalCollection and also in an int-keyed sorted list and separate x-axis and y-axis
 * lists. Sample data are appended per signal into ValueStoreKernelLib3 value stores, with a
 * separate time-axis store for each signal. It can be opened, closed and deserialized, and it
 * raises events when signals are added or removed.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMeasurement
  {
    /// <summary>
    /// Time-value and value appends each come in double array and List&lt;double&gt; overloads, so
    /// callers can pass either form without converting.
    /// </summary>
    void AppendDataToTimeValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal, double[] data);
    void AppendDataToTimeValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal, List<double> data);
    void AppendDataToValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal, double[] data);
    void AppendDataToValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal, List<double> data);
    string ApplicationName { get; set; }
    string BaseTracePath { get; set; }
    void CleanUpValueStores();
    bool Close(torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    /// <summary>
    /// ContentID is a string here, while GetContentIDAsUInt32 returns it as a uint. The uint form
    /// is the one that IMeasurementDataMMFile.ContentID and
    /// IMeasurementManager.SubmitMeasurementDataByContentID use.
    /// </summary>
    string ContentID { get; set; }
    bool Deserialize();
    uint GetContentIDAsUInt32();
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal GetSimulationTimeAxisSignal();
    torneTec.ValueStoreKernelLib3.ValueStoreClass GetTimeAxisValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal);
    IList<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> GetTracePathMappingSignals();
    torneTec.ValueStoreKernelLib3.ValueStoreClass GetValueStore(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal);
    bool IsOpen { get; }
    /// <summary>
    /// MeasurementID is read-only, whereas ContentID and the names can be reassigned.
    /// </summary>
    System.Guid MeasurementID { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.MeasurementType MeasurementType { get; }
    string ModelComponentName { get; set; }
    string Name { get; set; }
    string NameWithInstanceNumber { get; set; }
    bool Open();
    void RemoveMeasurementSignal(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal);
    double SamplingPeriod { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISignalCollection SignalCollection { get; set; }
    System.DateTime StartTimeStamp { get; set; }
    System.DateTime StopTimeStamp { get; set; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> XAxisSignals { get; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> YAxisSignals { get; }
    void AddTriggerSignal(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal);
    void RemoveTriggerSignal(torneTec.ModelDesk.PlotManagerInterfaces.ISignal signal);
    /// <summary>
    /// Looks up by full path and SignalType together, unlike
    /// ISignalCollection.FindSignalByFullPath, which takes the path alone.
    /// </summary>
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal FindSignal(string fullPath, torneTec.ModelDesk.PlotManagerInterfaces.SignalType type);
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementCondition MeasurementCondition { get; }
    /// <summary>
    /// A SortedList keyed by int, so enumeration runs in ascending key order and each key holds at
    /// most one signal.
    /// </summary>
    SortedList<int, torneTec.ModelDesk.PlotManagerInterfaces.ISignal> MeasurementSignalList { get; }
    event torneTec.ModelDesk.PlotManagerInterfaces.NotifySignalChangedHandler OnSignalAdded;
    event torneTec.ModelDesk.PlotManagerInterfaces.NotifySignalChangedHandler OnSignalRemoved;
  }
}
