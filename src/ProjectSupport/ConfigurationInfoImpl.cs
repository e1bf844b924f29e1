using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
  internal class ConfigurationInfoImpl : IDSConfigurationInfo
  {
    /// <summary>
    /// The configuration name.
    /// </summary>
    public string ConfigurationName { get; internal set; } = string.Empty;

    /// <summary>
    /// Downsampling factor for the values of signals
    /// that are put into the plotter.
    /// </summary>
    public long Downsampling { get; internal set; } = 1;

    /// <summary>
    /// Value to limit the frame buffer size for each measurement.
    /// </summary>
    public long SignalBufferSize { get; internal set; } = 1000000;

    /// <summary>
    /// The start trigger.
    /// </summary>
    public IDSTriggerInfoOutput StartTrigger { get; internal set; }

    /// <summary>
    /// The stop trigger.
    /// </summary>
    public IDSTriggerInfoOutput StopTrigger { get; internal set; }

    /// <summary>
    /// The list of contained captures.
    /// </summary>
    public List<IDSCaptureInfo> Captures { get; } = new List<IDSCaptureInfo>();

    /// <summary>
    /// The list of contained layouts.
    /// </summary>
    public List<IDSLayoutInfo> Layouts { get; } = new List<IDSLayoutInfo>();
  }
}
