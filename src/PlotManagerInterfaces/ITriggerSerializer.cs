/*
 * Declares reading and writing of a trigger rule, reading only the TriggerType from an absolute
 * path, and a set-only measurement manager.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITriggerSerializer
  {
    bool DeserializeTrigger(torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule triggerRule);
    torneTec.ModelDesk.PlotManagerInterfaces.TriggerType DeserializeTriggerType(string absolutePath);
    void Dispose();
    bool SerializeTrigger(torneTec.ModelDesk.PlotManagerInterfaces.ITriggerRule triggerRule);
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { set; }
  }
}
