/*
 * Declares a simulation model that starts and stops both the simulation and data acquisition. It
 * reports its acquisition and transmission states and its SimulationModelType, holds a settable
 * measurement manager, and raises an event on acquisition errors.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISimulationModel
  {
    event torneTec.ModelDesk.PlotManagerInterfaces.DataAcquisitionErrorHandler DataAcquisitionError;
    bool StartDataAcquisition();
    bool StartSimulation(torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider progressProvider);
    torneTec.ModelDesk.PlotManagerInterfaces.DataAcquisitionState DataAcquisitionState { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.SimulationModelType ModelType { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.DataTransmissionState DataTransmissionState { get; }
    bool StopDataAcquisition();
    bool StopSimulation();
  }
}
