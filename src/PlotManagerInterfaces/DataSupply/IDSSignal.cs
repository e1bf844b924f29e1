/*
 * A signal's full path, its collector path and a settable Save flag.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSSignal
  {
    bool Save { get; set; }
    string FullPath { get; }
    string SignalCollectorRTPath { get; }
  }
}
