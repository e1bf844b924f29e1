/*
 * Entry point for another component to query results, prepare plotting for a named configuration,
 * and then save, close or check it.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSPlotManager : IDsSimulationResultDataSupply
  {
    torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSPlotting PreparePlotting(string configurationName);
    void Save();
    /// <summary>
    /// A close from another component, the case CloseOptions.CancelAllCommands names.
    /// </summary>
    void Close();
    void RemoveConfigurationLink();
    bool IsModified();
  }
}
