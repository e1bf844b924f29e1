/*
 * A layout document, initialized either anew from a layout type, author and comment, or from an
 * existing layouter document. It is then opened, saved or saved under a new name, closed with
 * CloseOptions, and told when measurement starts and stops.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ILayout
  {
    bool ActivateDocument();
    /// <summary>
    /// Passing Discard closes without the save question, and unsaved changes are dropped.
    /// </summary>
    bool Close(torneTec.ModelDesk.PlotManagerInterfaces.CloseOptions options);
    ICollection<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> ConnectedSignals { get; }
    string FileName { get; }
    string FullPath { get; }
    bool GridVisible { get; set; }
    bool Initialize(torneTec.ModelDesk.PlotManagerInterfaces.LayoutType type, string author, string comment);
    bool Initialize(torneTec.Visualization.Layouter.ILayoutDocument layoutDocument);
    bool IsLayoutDirty { get; }
    bool IsOpen { get; }
    bool Open();
    bool Save();
    bool SaveAs(string newLayoutFilename);
    void StartMeasurement();
    void StopMeasurement();
    void Uninitialize();
    int UniqueID { get; }
  }
}
