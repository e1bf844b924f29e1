using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum DataTransmissionState
  {
    Active,
    Inactive,
    NotInitialized,
    NotRunning
  }
}
