/*
 * Extends IDataAcquisition with a state-change event, disposal, a write-only layout configuration
 * manager and settable properties. It redeclares the three base members, which hides them, and one
 * public implementation satisfies both declarations.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IDataAcquisitionManager : IDataAcquisition
  {
    event torneTec.ModelDesk.PlotManagerInterfaces.DAQStateChangedHandler DAQStateChanged;
    void Dispose();
    torneTec.ModelDesk.PlotManagerInterfaces.ILayoutConfigurationManager LayoutConfigurationManager { set; }
    bool StartDataAcquisition();
    bool StopDataAcquisition();
    torneTec.ModelDesk.PlotManagerInterfaces.DataAcquisitionState DataAcquisitionState { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.IDataAcquisitionProperties DataAcquisitionProperties { get; set; }
  }
}
