/*
 * Read-only summary of a named layout configuration: its downsampling and signal buffer size, its
 * start and stop trigger files, and the captures and layouts it holds.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSConfigurationInfo
  {
    string ConfigurationName { get; }
    long Downsampling { get; }
    long SignalBufferSize { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSTriggerInfoOutput StartTrigger { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSTriggerInfoOutput StopTrigger { get; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSCaptureInfo> Captures { get; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSLayoutInfo> Layouts { get; }
  }
}
