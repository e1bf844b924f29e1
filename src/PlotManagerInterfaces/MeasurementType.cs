using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Where a measurement's signals come from: the running model or a recorded capture file.</summary>
  public enum MeasurementType
  {
    /// <summary>The signals of the active simulation model (live; opened when it has signals).</summary>
    Simulation = 0,
    Command = Simulation,
    RealTimePatch = Simulation,
    TIME_SERIES = Simulation,
    /// <summary>A recorded capture read from its MAT file.</summary>
    Recorded = 1,
    File = Recorded,
    MeasurementType_MAT = Recorded,
    /// <summary>A capture file read for the data supply (capture info).</summary>
    SimulationMeasurement = Recorded
  }
}
