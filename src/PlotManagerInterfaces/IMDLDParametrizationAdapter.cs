/*
 * Declares read access to the active simulation model: its name, type, topology, structure file
 * path and the MATLAB installation root. It also checks whether a model is active and pushes an
 * ISimulationModel update.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMDLDParametrizationAdapter
  {
    string MatlabInstallationRoot { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.SimulationModelType ActiveSimulationModelType { get; }
    void Dispose();
    bool IsModelActive();
    string ModelName { get; }
    bool UpdateSimulationModel(torneTec.ModelDesk.PlotManagerInterfaces.ISimulationModel model);
    /// <summary>
    /// Set-only, so the measurement manager is injected by the caller and cannot be read back
    /// through this interface.
    /// </summary>
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { set; }
    string ModelStructureFilePath { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.ModelTopologyType ModelTopologyType { get; }
  }
}
