/*
 * Extends ISimulationModel with a settable full path and a PlatformInfo.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISimulationModelHardware : ISimulationModel
  {
    string FullPath { get; set; }
    PlatformAccessLib.PlatformInfo PlatformInfo { get; set; }
  }
}
