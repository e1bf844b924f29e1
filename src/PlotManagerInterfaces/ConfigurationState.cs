using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum ConfigurationState
  {
    Closed,
    Closing,
    Loading,
    Open,
    Opened,
    Recording,
    Redeeming,
    Stopped,
    Unloaded,
    Unloading,
    Active,
    ClosedDiscard
  }
}
