using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Whether data is being acquired (plotted) or not.</summary>
  public enum DataAcquisitionState
  {
    /// <summary>No acquisition runs.</summary>
    Stopped = 0,
    STOPPED = Stopped,
    NotActive = Stopped,
    Idle = Stopped,
    /// <summary>The acquisition runs (the plotters are fed).</summary>
    Started = 1,
    Running = Started,
    RUNNING = Started,
    Active = Started,
    Acquiring = Started,
    Plotting = Started,
    AcquisitionAndDownload = Started
  }
}
