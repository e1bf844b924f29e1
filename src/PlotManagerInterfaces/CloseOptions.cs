using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>How a configuration, layout, capture or trigger rule is closed (flags, tested with <c>&amp;</c>).</summary>
  [Flags]
  public enum CloseOptions
  {
    /// <summary>Ask whether to save; the configuration's question offers Cancel.</summary>
    AskForSave = 1,
    SaveAsk = AskForSave,
    CLOSENORMAL = AskForSave,
    /// <summary>Close without a save question: a layout does not ask, unsaved changes are dropped.</summary>
    Discard = 2,
    NoUserMessageQuestion = Discard,
    CloseAndDiscardChanges = Discard,
    NoSave = Discard,
    SaveNo = Discard,
    CO_DISCARD = Discard,
    CLOSEPROJECT = Discard,
    /// <summary>Close even when signals are still connected (a capture); used when the experiment closes.</summary>
    Force = 4,
    Forced = Force,
    CO_FORCE = Force,
    CLOSEEXPERIMENT = Force,
    /// <summary>The configuration's reference is removed as well: its members are redeemed after closing.</summary>
    RemoveRefernece = 8,
    /// <summary>Close requested by another component (IDSPlotManager.Close); no item tests it.</summary>
    CancelAllCommands = 16
  }
}
