using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum MeasurementType
  {
    Command,
    File,
    MeasurementType_MAT,
    Recorded,
    Simulation,
    SimulationMeasurement,
    RealTimePatch,
    TIME_SERIES
  }
}
