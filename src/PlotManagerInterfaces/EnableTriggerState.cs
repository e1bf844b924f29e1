/*
 * Gives the off and on states of a trigger rule, each under three names that share one value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Whether a trigger rule is enabled.</summary>
  public enum EnableTriggerState
  {
    /// <summary>
    /// Zero, so a default or unset value of this enum reads as disabled.
    /// </summary>
    Disabled = 0,
    OFF = Disabled,
    TriggerDisabled = Disabled,
    Enabled = 1,
    ON = Enabled,
    TriggerEnabled = Enabled
  }
}
