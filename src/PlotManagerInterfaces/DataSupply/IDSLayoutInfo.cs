/*
 * A layout file by name, with the list of its signals.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSLayoutInfo
  {
    string FileName { get; }
    IList<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSSignal> Signals { get; }
  }
}
