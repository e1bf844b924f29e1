/*
 * A configuration's start or stop trigger, given by its file name.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSTriggerInfoOutput
  {
    string FileName { get; }
  }
}
