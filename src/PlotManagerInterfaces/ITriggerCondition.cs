/*
 * Declares one trigger condition. Its ConditionType, trigger signal, operand item, signal value,
 * delay and time limit are all settable, and it has an event for rule changes.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITriggerCondition
  {
    torneTec.ModelDesk.PlotManagerInterfaces.ConditionType ConditionType { get; set; }
    double DelayValue { get; set; }
    event torneTec.ModelDesk.PlotManagerInterfaces.TriggerConditionEventHandler OnTriggerRuleChanged;
    double SignalValue { get; set; }
    double TimeLimit { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerOperandItem TriggerOperandItem { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal TriggerSignal { get; set; }
  }
}
