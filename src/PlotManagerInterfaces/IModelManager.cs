/*
 * Declares the holder of the active ISimulationModel. UpdateSimulationModel returns a fresh model,
 * and the measurement and trigger managers are injected through set-only properties.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IModelManager
  {
    void Dispose();
    torneTec.ModelDesk.PlotManagerInterfaces.ISimulationModel UpdateSimulationModel();
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerManager TriggerManager { set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISimulationModel ActiveSimulationModel { get; }
  }
}
