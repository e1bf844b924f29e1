/*
 * Queries over stored results: lists configuration names, returns info for a named configuration
 * or for a capture file path, and checks whether a collector has a signal.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDsSimulationResultDataSupply
  {
    List<string> AvailableConfigurations { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSConfigurationInfo GetConfigurationInfo(string configurationName);
    torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSCaptureInfo GetCaptureInfo(string absoluteFilePath);
    bool IsSignalAvailable(string signalCollector, string signalName);
  }
}
