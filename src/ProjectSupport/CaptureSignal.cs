using System;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
  /// <summary>
  /// Class that represents a capture signal.
  /// </summary>
  [Serializable]
  public class CaptureSignal : IDSCaptureSignal
  {
    /// <summary>
    /// The name of the signal.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The time values of the signal.
    /// </summary>
    public double[] XValues { get; set; } = new double[0];

    /// <summary>
    /// The curve values of the signal.
    /// </summary>
    public double[] YValues { get; set; } = new double[0];
  }
}
