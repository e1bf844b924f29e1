using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Which signal collection of a measurement is searched (flags, tested with <c>&amp;</c>).</summary>
  [Flags]
  public enum SignalType
  {
    /// <summary>The X-axis collection (never filled).</summary>
    XAxis = 1,
    /// <summary>The measurement's signals.</summary>
    YAxis = 2,
    /// <summary>A signal of the model namespace, found by its full path.</summary>
    ModelNamespace = YAxis,
    SIGNAL = YAxis
  }
}
