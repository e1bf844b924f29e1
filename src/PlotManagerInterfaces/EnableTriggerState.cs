using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum EnableTriggerState
  {
    Disabled,
    Enabled,
    OFF,
    ON,
    TriggerDisabled,
    TriggerEnabled
  }
}
