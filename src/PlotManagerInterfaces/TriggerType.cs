using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum TriggerType
  {
    START_TRIGGER,
    StartTrigger,
    STOP_TRIGGER,
    StopTrigger,
    Start,
    Stop,
    TriggerOnStart,
    TriggerOnStop,
    TT_START,
    TT_STOP
  }
}
