/*
 * Starts, stops and reports acquisition; SimulinkModel implements it by reading a memory-mapped
 * file.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IDataAcquisition
  {
    bool StartDataAcquisition();
    bool StopDataAcquisition();
    torneTec.ModelDesk.PlotManagerInterfaces.DataAcquisitionState DataAcquisitionState { get; }
  }
}
