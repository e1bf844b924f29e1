/*
 * Declares a holder for one settable TriggerOperand, the type of
 * ITriggerCondition.TriggerOperandItem.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITriggerOperandItem
  {
    torneTec.ModelDesk.PlotManagerInterfaces.TriggerOperand TriggerTerm { get; set; }
  }
}
