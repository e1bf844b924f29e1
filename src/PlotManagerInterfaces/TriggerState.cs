using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Where a running acquisition is in its start and stop triggers.</summary>
  public enum TriggerState
  {
    /// <summary>No trigger event (in this poll).</summary>
    Undefined = 0,
    NONE = Undefined,
    /// <summary>Waiting for the start trigger.</summary>
    WaitingOnTrigger = 1,
    /// <summary>The start trigger came: data is plotted until the stop trigger.</summary>
    WaitingOnStopTrigger = 2,
    BEING_PLOTTED = WaitingOnStopTrigger,
    /// <summary>The stop trigger came: the acquisition is stopped.</summary>
    Triggered = 3,
    TriggerCompleted = Triggered,
    STOP_TRIGGER_RECEIVED = Triggered
  }
}
