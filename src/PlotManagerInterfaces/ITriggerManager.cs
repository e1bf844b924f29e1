/*
 * Declares management of start and stop trigger rules. Each TriggerType has a sequence of rules, a
 * read-only active rule and a settable temporary rule. Rules are opened, activated, saved, removed
 * and created by name and TriggerType, and temporary trigger signals are added to or removed from
 * the measurement as one batch. The manager also receives calls when plotting begins and when a
 * trigger starts or stops.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITriggerManager
  {
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule ActiveStartTriggerRule { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule ActiveStopTriggerRule { get; }
    void AddAllTemporaryTriggerSignalsToMeasurement();
    /// <summary>
    /// Takes only CloseOptions, with no name or TriggerType, unlike the other per-rule methods
    /// here.
    /// </summary>
    bool CloseTrigger(torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
    void OnBeginnPlotting();
    void RemoveAllTemporaryTriggerSignalsFromMeasurement();
    IEnumerable<torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule> StartTriggerRules { get; }
    IEnumerable<torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule> StopTriggerRules { get; }
    /// <summary>
    /// The temporary rules have setters, whereas ActiveStartTriggerRule and ActiveStopTriggerRule
    /// are read-only.
    /// </summary>
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule TemporaryStartTriggerRule { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule TemporaryStopTriggerRule { get; set; }
    void TriggerStarted();
    void TriggerStoped();
    void Uninitialize();
    bool ActivateTrigger(string name, torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void ActivateTriggerFromPool(torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void NewTriggerRuleFromRestictedFileDialog(torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void OpenTrigger(string name, torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void RemoveTriggerReference(string name, torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void SaveTrigger(string name, torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void SaveTriggerAs(string name, torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
    void RemoveAllTriggerReferences(torneTec.ModelDesk.PlotManagerInterfaces.TriggerType triggerType);
  }
}
