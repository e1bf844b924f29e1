using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum TriggerOperand
  {
    NEGATIVE,
    NegativeEdge,
    NEGEDGE,
    NoOperand,
    POSEDGE,
    POSITIVE,
    PositiveEdge,
    TriggerLessOperandType
  }
}
