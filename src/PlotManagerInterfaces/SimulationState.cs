using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum SimulationState
  {
    Loaded,
    Started,
    Stopped,
    Uninitialized,
    Unloaded
  }
}
