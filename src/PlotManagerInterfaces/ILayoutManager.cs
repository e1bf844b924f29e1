/*
 * Declares the manager of the layout documents in the active configuration. Most operations
 * address a layout by file name: open, activate, show, save, save as, close and remove reference.
 * New layouts are added by LayoutType. It also exposes the signals connected to the layouts and
 * passes measurement start and stop on to them.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayoutManager
  {
    bool ActivateLayoutFromPool();
    List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.ILayout FindLayout(string fileName);
    /// <summary>
    /// LayoutDocuments has a public setter, so callers can replace the whole list as well as read
    /// it.
    /// </summary>
    List<torneTec.ModelDesk.PlotManagerInterfaces.ILayout> LayoutDocuments { get; set; }
    bool RemoveAllLayoutReferences();
    void Uninitialize();
    bool ActivateLayout(string fileName);
    bool CloseLayout(string fileName, torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    bool OpenLayout(string layoutName);
    bool RemoveLayoutReference(string fileName);
    bool SaveLayout(string fileName);
    bool SaveLayoutAs(string oldLayoutName);
    bool ShowLayoutDocument(string fileName);
    bool AddNewLayout(torneTec.ModelDesk.PlotManagerInterfaces.LayoutType layoutType);
    void StopMeasurement();
    torneTec.ModelDesk.PlotManagerInterfaces.ILayout ActiveLayout { get; }
    /// <summary>
    /// The only member here that takes a type from the visualization layouter library directly.
    /// </summary>
    void InitializeLayoutDocument(torneTec.Visualization.Layouter.ILayoutDocument layoutDocument);
    void StartMeasurement();
  }
}
