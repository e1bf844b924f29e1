/*
 * Declares one measured signal as a tree element. It carries its path, owning MeasurementID, unit
 * and description, and hard and weak minimum and maximum limits. It also holds acquisition counts
 * and indices, downsampling, and links to its time-axis signal and trace path.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISignal : ITreeElement
  {
    bool ContainsRecordedData { get; set; }
    int DataAcquisitionIndex { get; set; }
    string Description { get; set; }
    int Downsampling { get; set; }
    int Flags { get; set; }
    string FullPath { get; set; }
    int InitialArrayPosition { get; set; }
    bool IsAvailableForDAQ { get; set; }
    double MaxHard { get; set; }
    double MaxWeak { get; set; }
    int MeasurementCount { get; set; }
    /// <summary>
    /// MeasurementID and Name are read-only here, while FullPath and ParentID can be set.
    /// </summary>
    System.Guid MeasurementID { get; }
    double MinHard { get; set; }
    double MinWeak { get; set; }
    string Name { get; }
    int NumberOfValues { get; set; }
    /// <summary>
    /// Redeclares ITreeElement.ParentID with the same get and set shape, hiding the inherited
    /// member.
    /// </summary>
    System.Guid ParentID { get; set; }
    string Raster { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal TimeAxisSignal { get; set; }
    torneTec.ModelDesk.PlotManagerInterfaces.ITracePath TracePath { get; set; }
    bool TracePathUpdated { get; set; }
    int TriggerCount { get; set; }
    string Unit { get; set; }
    string Device { get; set; }
    string DiplayIdentifier { get; set; }
  }
}
