/*
 * Declares a void callback that receives a time plotter axis and a plotter signal.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void TimePlotterSignalChangedHandler(torneTec.Visualization.Instruments.Plotter.Axis axis, torneTec.Visualization.Instruments.Plotter.Signal signal);
}
