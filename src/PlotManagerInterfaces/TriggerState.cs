using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum TriggerState
  {
    BEING_PLOTTED,
    NONE,
    STOP_TRIGGER_RECEIVED,
    TriggerCompleted,
    Triggered,
    Undefined,
    WaitingOnStopTrigger,
    WaitingOnTrigger
  }
}
