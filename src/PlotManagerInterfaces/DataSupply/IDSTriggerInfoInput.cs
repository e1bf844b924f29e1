/*
 * Base of the trigger inputs added to a plotting session, holding a settable Value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSTriggerInfoInput
  {
    double Value { get; set; }
  }
}
