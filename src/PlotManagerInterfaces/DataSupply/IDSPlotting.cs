/*
 * Handle for one prepared plotting session: callers may add start and stop triggers, set
 * downsampling and buffer size, choose signals to save, start and stop plotting, and then save or
 * export the results.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface IDSPlotting
  {
    event System.EventHandler PlottingStopped;
    event System.EventHandler<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.ISaveResultsEventArgs> SavingResults;
    List<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSTriggerInfoInput> AdditionalStartTrigger { get; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSTriggerInfoInput> AdditionalStopTrigger { get; }
    bool IsValid { get; }
    long Downsampling { get; set; }
    long SignalBufferSize { get; set; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSSignal> Signals { get; }
    bool ExportResults(string absoluteFilePath, bool overwriteExisting);
    /// <summary>
    /// SaveResults takes a capture name, while ExportResults takes an absolute file path.
    /// </summary>
    bool SaveResults(string captureName, bool overwriteExisting);
    bool StartPlotting();
    bool StopPlotting();
  }
}
