/*
 * Declares a time plotter instrument: its active plot, connected signals and grid visibility, a
 * configuration call, measurement start and completion calls, and events raised when signals are
 * added or removed.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IPlotterTime
  {
    event torneTec.ModelDesk.PlotManagerInterfaces.TimePlotterSignalChangedHandler SignalAdded;
    event torneTec.ModelDesk.PlotManagerInterfaces.TimePlotterSignalChangedHandler SignalRemoved;
    torneTec.Visualization.Instruments.Plotter.BasePlot ActivePlot { get; }
    IList<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
    bool GridVisible { get; set; }
    void ConfigureInstrument();
    void MeasurementStart();
    void MeasurementCompleted();
  }
}
