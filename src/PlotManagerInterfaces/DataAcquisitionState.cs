using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum DataAcquisitionState
  {
    Active,
    NotActive,
    RUNNING,
    Started,
    Stopped,
    STOPPED,
    Acquiring,
    AcquisitionAndDownload,
    Idle,
    Plotting,
    Running
  }
}
