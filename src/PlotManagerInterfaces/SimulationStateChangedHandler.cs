/*
 * Declares a void callback that receives an untyped sender and a simulation state.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void SimulationStateChangedHandler(object sender, SimulationState state);
}
