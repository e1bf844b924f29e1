/*
 * Extends ISimulationModel with a settable full path, initialization command and working
 * directory.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISimulationModelSimulink : ISimulationModel
  {
    string FullPath { get; set; }
    string InitializationCommand { get; set; }
    string WorkingDirectory { get; set; }
  }
}
