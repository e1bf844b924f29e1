using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The edge of a signal trigger condition (value 0 and 1 follow the editor's combo box order).</summary>
  public enum TriggerOperand
  {
    /// <summary>Falling edge: the signal falls below the value.</summary>
    NEGATIVE = 0,
    NegativeEdge = NEGATIVE,
    NEGEDGE = NEGATIVE,
    TriggerLessOperandType = NEGATIVE,
    /// <summary>Rising edge: the signal rises above the value.</summary>
    POSITIVE = 1,
    PositiveEdge = POSITIVE,
    POSEDGE = POSITIVE,
    /// <summary>No edge: a time condition.</summary>
    NoOperand = 2
  }
}
