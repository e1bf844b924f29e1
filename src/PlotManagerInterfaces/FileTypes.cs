using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The kind of a PlotManager file; it selects the pool folder, the extension and the dialog texts.</summary>
  public enum FileTypes
  {
    Unknown = 0,
    /// <summary>A layout configuration (.xml).</summary>
    LayoutConfiguration = 1,
    Configuration = LayoutConfiguration,
    PlotConfig = LayoutConfiguration,
    PlotManager = LayoutConfiguration,
    CCPIPM_CONFIG_FILE = LayoutConfiguration,
    FILE_LAYOUT_CONFIGURATION = LayoutConfiguration,
    /// <summary>A layout (.lay).</summary>
    Layout = 2,
    LayoutFile = Layout,
    PlotManager_Layout = Layout,
    FILE_LAYOUT = Layout,
    /// <summary>A new layout; kept apart only because it shares a switch with Layout (SerializationHelper).</summary>
    LayoutNew = 3,
    /// <summary>The collection (portfolio) file beside a layout (.cdc).</summary>
    PlotManager_Connection = 4,
    PortfolioFile = PlotManager_Connection,
    CCPIPM_CSCAPTURE_FILE = PlotManager_Connection,
    /// <summary>A capture (MAT file, .mat).</summary>
    Measurement = 5,
    MeasFile = Measurement,
    MAT = Measurement,
    FILE_MEASUREMENT = Measurement,
    /// <summary>A start trigger rule (.xml).</summary>
    StartTrigger = 6,
    StartTrigFile = StartTrigger,
    Trigger = StartTrigger,
    FILE_TRIGGER_ON_START = StartTrigger,
    TriggerLayoutConfiguration = StartTrigger,
    /// <summary>A stop trigger rule (.xml).</summary>
    StopTrigger = 7,
    StopTrigFile = StopTrigger,
    FILE_TRIGGER_ON_STOP = StopTrigger,
    TriggerLayoutSettings = StopTrigger,
    /// <summary>Kinds of the shared description dialog that are no PlotManager files (no help).</summary>
    Cycles = 8,
    HardDisk = 9
  }
}
