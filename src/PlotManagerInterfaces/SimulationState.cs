using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The state of the simulation or of the real-time application.</summary>
  public enum SimulationState
  {
    /// <summary>Not known (the default model).</summary>
    Uninitialized = 0,
    /// <summary>The real-time application is not loaded.</summary>
    Unloaded = 1,
    /// <summary>The real-time application is loaded.</summary>
    Loaded = 2,
    /// <summary>The simulation was started.</summary>
    Started = 3,
    /// <summary>The simulation was stopped.</summary>
    Stopped = 4
  }
}
