using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum ConditionType
  {
    Binary,
    NA,
    Signal,
    Start,
    Stop,
    Time,
    TimeInterval,
    StartCondition,
    TimeConditionType,
    TimeLimit,
    VariableConditionType
  }
}
