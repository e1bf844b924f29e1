using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The kind of simulation model, after the active platform.</summary>
  public enum SimulationModelType
  {
    /// <summary>No platform: the default model.</summary>
    Default = 0,
    smtUndefined = Default,
    /// <summary>Simulink on the PC, read through MATLAB and the memory-mapped file.</summary>
    Simulink = 1,
    smtMAT_File = Simulink,
    /// <summary>A real-time platform (hardware, SCALEXIO, VEOS), queried from the machine.</summary>
    Realtime = 2,
    RealTimeModel = Realtime,
    smtMachineQuery = Realtime
  }
}
