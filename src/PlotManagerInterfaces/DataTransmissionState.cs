using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Whether the active simulation model can transmit measurement data.</summary>
  public enum DataTransmissionState
  {
    /// <summary>There is no usable model (the default model, or no active model at all).</summary>
    NotInitialized = 0,
    NotRunning = NotInitialized,
    /// <summary>A model is there but transmits no data.</summary>
    Inactive = 1,
    /// <summary>The model transmits data (acquisition runs, or the real-time application is loaded and prepared).</summary>
    Active = 2
  }
}
