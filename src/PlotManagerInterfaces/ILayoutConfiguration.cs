/*
 * A layout configuration that is loaded from a file and saved through an
 * ILayoutConfigurationSerializer, then opened and closed. It carries metadata, downsampling and
 * signal buffer size, and exposes its own measurement, trigger and layout managers.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayoutConfiguration
  {
    string Author { get; set; }
    /// <summary>
    /// Options combine as flags: AskForSave asks with a Cancel choice, and RemoveRefernece also
    /// redeems the members after closing.
    /// </summary>
    bool Close(torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    string Comment { get; set; }
    /// <summary>
    /// Settable life-cycle state; Active is an alias of Loading, so both names mean the value 1.
    /// </summary>
    torneTec.ModelDesk.PlotManagerInterfaces.ConfigurationState ConfigurationState { get; set; }
    System.DateTime CreatedDate { get; set; }
    long Downsampling { get; set; }
    bool IsDirty { get; set; }
    bool IsOpen { get; }
    System.DateTime LastModifiedDate { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.IMeasurementManager MeasurementManager { get; }
    string Name { get; set; }
    bool Open();
    bool Save(torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationSerializer layoutConfigurationSerializer);
    long SignalBufferSize { get; set; }
    event System.EventHandler SignalBufferSizeChanged;
    torneTec.ModelDesk.PlotManagerInterfaces.ITriggerManager TriggerManager { get; }
    void Uninitialize();
    string VersionOfDocument { get; set; }
    void ShowPropertiesDialog();
    bool Load(string fileName, torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationSerializer layoutConfigurationSerializer);
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutManager LayoutManager { get; }
  }
}
