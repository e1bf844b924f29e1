/*
 * Declares a trigger rule: a list of conditions with author, comment, creation and modification
 * dates, document version, name, TriggerType, enable state and dirty flag, plus a properties
 * dialog.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITriggerRule
  {
    /// <summary>
    /// Adds one condition at a time; TriggerConditions also has a setter, so the whole list can be
    /// replaced.
    /// </summary>
    void AddTriggerCondition(torneTec.ModelDesk.PlotManagerInterfaces.ITriggerCondition triggerCondition);
    string Author { get; set; }
    string Comment { get; set; }
    System.DateTime CreationDate { get; set; }
    bool IsOpen { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.EnableTriggerState IsTriggerEnabled { get; set; }
    bool IsTriggerRuleDirty { get; set; }
    System.DateTime ModifiedDate { get; set; }
    List<torneTec.ModelDesk.PlotManagerInterfaces.ITriggerCondition> TriggerConditions { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.TriggerType Type { get; set; }
    string VersionOfDocument { get; set; }
    string Name { get; set; }
    void ShowPropertiesDialog();
  }
}
