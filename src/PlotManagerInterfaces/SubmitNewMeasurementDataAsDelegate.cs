using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>
  /// Hands the values read from the memory-mapped file, by content ID, to the main thread.
  /// </summary>
  public delegate void SubmitNewMeasurementDataAsDelegate(Dictionary<uint, IMeasurementDataMMFile> measurementDataContainer);
}
