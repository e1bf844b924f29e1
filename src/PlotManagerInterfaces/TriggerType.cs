using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Start or stop trigger rule; the value is also the trigger editor's tab index.</summary>
  public enum TriggerType
  {
    StartTrigger = 0,
    START_TRIGGER = StartTrigger,
    Start = StartTrigger,
    TriggerOnStart = StartTrigger,
    TT_START = StartTrigger,
    StopTrigger = 1,
    STOP_TRIGGER = StopTrigger,
    Stop = StopTrigger,
    TriggerOnStop = StopTrigger,
    TT_STOP = StopTrigger
  }
}
