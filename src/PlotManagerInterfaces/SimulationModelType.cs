using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum SimulationModelType
  {
    Default,
    RealTimeModel,
    smtMachineQuery,
    smtMAT_File,
    smtUndefined,
    Realtime,
    Simulink
  }
}
