/*
 * Declares the central measurement service. It holds the measurement documents and the simulation
 * measurements, resolves signals from variable info, a base path or a plot collector name, and
 * receives sampled data by content ID or measurement ID. Around a run it receives plotting,
 * value-change, data-complete and trigger-state calls, and it sets the start and stop time stamps.
 * It also opens, activates, saves, exports and closes recorded measurements by file name, and
 * raises signal-added, signal-removed and before-save events.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMeasurementManager
  {
    /// <summary>
    /// Both Submit methods take time stamps plus per-signal value lists, matching
    /// IMeasurementDataMMFile (keyed by uint content ID) and IMeasurementDataRT (keyed by Guid
    /// measurement ID).
    /// </summary>
    void SubmitMeasurementDataByContentID(uint contentID, List<double> simulationTimeStamps, ICollection<List<double>> signalValues);
    void CheckTriggerCondition(torneTec.ModelDesk.PlotManagerInterfaces.TriggerState triggerState);
    void CleanUpAllValueStores();
    /// <summary>
    /// verbose defaults to true when the caller omits it.
    /// </summary>
    bool CloseMeasurement(torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement measurement, torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options, bool verbose = true);
    void CommitMeasuremntData();
    torneTec.ModelDesk.PlotManagerInterfaces.IDataAcquisitionManager DataAcquisitionManager { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal GetSignal(torneTec.Common.VariableAccessLib.IVaVariableInfo variableInfo);
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal GetSignal(string basePath, string signalFullPath);
    double GetSimulationSamplingPeriod();
    void InitializeSimulationMeasurements();
    /// <summary>
    /// Set-only, the counterpart of ILayoutConfigurationManager.MeasurementManager, so each of the
    /// two objects can hold a reference to the other.
    /// </summary>
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationManager LayoutConfigurationManager { set; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement> MeasurementDocuments { get; set; }
    void OnBeginPlotting();
    void OnDataTransmissonComplete();
    void OnValueChange();
    bool OpenMeasurement(torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement measurement);
    bool RemoveAllMeasurementReferences();
    bool RemoveAllSimulationMeasurementReferences();
    /// <summary>
    /// Takes and returns an IVaVariableInfo, the same type that GetSignal's first overload accepts.
    /// </summary>
    torneTec.Common.VariableAccessLib.IVaVariableInfo RepairVariableInfo(torneTec.Common.VariableAccessLib.IVaVariableInfo variableInfoInput);
    void SetStartTimeStamps();
    void SetStopTimeStamps();
    IList<torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement> SimulationMeasurements { get; }
    void SubmitMeasurementDataByMeasurementID(System.Guid measurementID, List<double> simulationTimeStamps, ICollection<List<double>> signalValues);
    void Uninitialize();
    bool ActivateRecordedMeasurement(string fileName);
    /// <summary>
    /// Takes an absolute file name, an overwrite choice and the signals to write, in the same order
    /// as the full SaveRecordedMeasurement overload.
    /// </summary>
    void ExportRecordedMeasurement(string absoluteFileName, bool overwriteExisting, List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> signals);
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement GetMeasurementByID(System.Guid measurementID);
    bool IsRecordedMeasurementOpen(string fileName);
    event System.EventHandler<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.ISaveResultsEventArgs> OnBeforeSave;
    bool OpenRecordedMeasurement(string fileName);
    void SaveRecordedMeasurement(string fileName, bool overwriteExisting, List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> signals);
    /// <summary>
    /// The parameterless overload names no target file and no signal list, unlike the overload
    /// above it.
    /// </summary>
    void SaveRecordedMeasurement();
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal GetSignalByPlotCollectorName(string plotCollector, string signalFullPath);
    event torneTec.ModelDesk.PlotManagerInterfaces.NotifySignalChangedHandler OnSignalAdded;
    event torneTec.ModelDesk.PlotManagerInterfaces.NotifySignalChangedHandler OnSignalRemoved;
    bool ActivateRecordedMeasurementFromPool();
    bool CloseRecordedMeasurement(string fileName, torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    bool RemoveRecordedMeasurementReference(string fileName, torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions closeOptions);
    bool ShowRecordedMeasurementExpConfDialog(string fileName);
  }
}
