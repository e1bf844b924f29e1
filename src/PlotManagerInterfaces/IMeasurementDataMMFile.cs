/*
 * Declares a buffer that pairs simulation time stamps with per-signal value lists under a uint
 * content ID. It is filled one time stamp and its list of values per AddMeasurement call.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMeasurementDataMMFile
  {
    uint ContentID { get; }
    List<double> SimulationTimeStamps { get; }
    ICollection<List<double>> SignalValues { get; }
    bool AddMeasurement(double simulationTimeStamp, List<double> signalValues);
  }
}
