/*
 * Declares a model structure that can be opened and that lists its simulation measurements.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IModelStructure
  {
    IList<torneTec.ModelDesk.PlotManagerInterfaces.IMeasurement> GetSimulationMeasurements();
    bool Open();
  }
}
