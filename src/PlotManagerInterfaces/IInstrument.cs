/*
 * An instrument set up from a layouter instrument core and the measurement manager, told when a
 * measurement starts and completes, with connected signals, a grid toggle, and configure, copy and
 * delete operations.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IInstrument
  {
    void ConfigureInstrument();
    IList<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
    void CopyFrom(torneTec.Visualization.Layouter.IInstrumentCore source);
    void Delete();
    bool GridVisible { get; set; }
    bool Initialize(torneTec.Visualization.Layouter.IInstrumentCore instrument, torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager measurementManager);
    void MeasurementCompleted();
    void MeasurementStart();
    int UniqueID { get; }
  }
}
