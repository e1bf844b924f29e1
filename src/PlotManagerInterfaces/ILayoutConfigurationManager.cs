/*
 * Declares the object that owns the active layout configuration and hands out its collaborators:
 * the measurement, trigger and layout managers and an automation wrapper. It reports changes in
 * two ways, through INotifyPropertyChanged and through a separate ConfigurationStateChanged event.
 * It creates configuration instances and the serializer that reads and writes them, and it opens,
 * saves, closes and releases configurations.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayoutConfigurationManager : System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// closeOptions defaults to the CloseOptions value whose underlying number is zero, so callers
    /// may leave it out.
    /// </summary>
    bool ActivateLayoutConfiguration(string fileName, bool addLink, torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions closeOptions = (torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions)0);
    bool ActivateLayoutConfigurationFromPool();
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfiguration ActiveLayoutConfiguration { get; }
    torneTec.ModelDesk.PlotManager.Automation.IMAActivePlotting AutomationWrapper { get; }
    event torneTec.ModelDesk.PlotManagerInterfaces.ConfigurationStateChangedhandler ConfigurationStateChanged;
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfiguration CreateLayoutConfigurationInstance(string name);
    bool CreateNewLayoutConfiguration();
    /// <summary>
    /// Declared as a plain method, and the interface does not extend IDisposable, so a using
    /// statement cannot be written on a variable of this interface type.
    /// </summary>
    void Dispose();
    List<string> GetAvailableConfigurations();
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { get; }
    bool OpenConfiguration();
    bool RemoveConfigurationReference();
    bool SaveConfiguration();
    bool SaveConfigurationAs();
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerManager TriggerManager { get; }
    bool CloseConfiguration(torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    void ReleaseConfiguration();
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationSerializer CreateLayoutConfigurationSerializerInstance();
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutManager LayoutManager { get; }
    bool ActiveSimulationModelChanged();
  }
}
