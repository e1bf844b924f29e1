/*
 * Time trigger input; redeclares Value as read-only, hiding the settable base Value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSTimeTriggerInfoInput : IDSTriggerInfoInput
  {
    double Value { get; }
  }
}
