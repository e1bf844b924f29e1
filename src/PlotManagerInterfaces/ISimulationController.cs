/*
 * Declares start and stop of a simulation, with a progress bar provider passed on start, a
 * settable measurement manager, and an event for state changes.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISimulationController
  {
    void Dispose();
    event torneTec.ModelDesk.PlotManagerInterfaces.SimulationStateChangedHandler SimulationStateChanged;
    bool StartSimulation(torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider progressProvider);
    bool StopSimulation();
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { get; set; }
  }
}
