/*
 * Signal trigger input: adds an edge operand, a plot collector and a signal name to the trigger
 * value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSSignalTriggerInfoInput : IDSTriggerInfoInput
  {
    torneTec.ModelDesk.PlotManagerInterfaces.TriggerOperand Edge { get; }
    double Value { get; }
    string PlotCollector { get; }
    string Signal { get; }
  }
}
