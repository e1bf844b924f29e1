using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum CloseOptions
  {
    AskForSave,
    CloseAndDiscardChanges,
    Force,
    Forced,
    NoUserMessageQuestion,
    RemoveRefernece,
    CLOSENORMAL,
    Discard,
    CancelAllCommands,
    CLOSEEXPERIMENT,
    CLOSEPROJECT,
    CO_DISCARD,
    CO_FORCE,
    NoSave,
    SaveAsk,
    SaveNo
  }
}
