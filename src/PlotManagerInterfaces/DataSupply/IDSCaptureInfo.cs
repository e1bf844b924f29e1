/*
 * Read-only view of one capture file: its name, its signals and per-component user data.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSCaptureInfo
  {
    string FileName { get; }
    IList<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSCaptureSignal> Signals { get; }
    /// <summary>
    /// Returns the MAT structure kept under the given component name.
    /// </summary>
    torneTec.CSMatIO.Types.MLStructure GetUserData(string componentName);
  }
}
