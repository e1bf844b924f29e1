/*
 * Declares a void callback that receives an XY plotter curve and one of its curve variables.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void XYPlotterSignalChangedHandler(torneTec.Visualization.Instruments.XYPlotter.Curve curve, torneTec.Visualization.Instruments.XYPlotter.CurveVariable curveVariable);
}
