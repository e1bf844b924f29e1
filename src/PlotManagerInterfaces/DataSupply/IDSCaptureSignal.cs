/*
 * A captured signal by name, with its X and Y value arrays.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSCaptureSignal
  {
    string Name { get; set; }
    double[] XValues { get; set; }
    double[] YValues { get; set; }
  }
}
