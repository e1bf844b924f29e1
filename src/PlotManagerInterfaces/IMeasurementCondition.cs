/*
 * Declares six settable strings that record the context of a measurement: maneuver, parameter set,
 * product version, road, simulation model and traffic scenario.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMeasurementCondition
  {
    string Maneuver { get; set; }
    string ParameterSet { get; set; }
    string ProductVersion { get; set; }
    string Road { get; set; }
    string SimulationModel { get; set; }
    string TrafficScenario { get; set; }
  }
}
