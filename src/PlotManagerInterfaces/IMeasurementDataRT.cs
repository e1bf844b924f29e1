/*
 * Declares a buffer keyed by a Guid measurement ID and filled one signal's value list per call,
 * with a settable list of simulation time stamps.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMeasurementDataRT
  {
    void AddValuesOfOneSignal(List<double> signalValues);
    List<double> SimulationTimeStamps { get; set; }
    System.Guid MeasurementID { get; set; }
    ICollection<List<double>> SignalValues { get; }
  }
}
