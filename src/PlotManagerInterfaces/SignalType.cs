using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum SignalType
  {
    XAxis,
    YAxis,
    ModelNamespace,
    SIGNAL
  }
}
