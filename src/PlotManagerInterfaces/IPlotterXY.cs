/*
 * Declares an XY plotter with the same grid, configuration and signal events as IPlotterTime. It
 * exposes a curve manager instead of an active plot and has no measurement start or completion
 * calls.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IPlotterXY
  {
    event torneTec.ModelDesk.PlotManagerInterfaces.XYPlotterSignalChangedHandler SignalAdded;
    event torneTec.ModelDesk.PlotManagerInterfaces.XYPlotterSignalChangedHandler SignalRemoved;
    torneTec.Visualization.Instruments.XYPlotter.CurveManager Curves { get; }
    bool GridVisible { get; set; }
    void ConfigureInstrument();
    IList<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
  }
}
