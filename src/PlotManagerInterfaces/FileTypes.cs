using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum FileTypes
  {
    Configuration,
    Cycles,
    HardDisk,
    Layout,
    LayoutConfiguration,
    LayoutFile,
    LayoutNew,
    MeasFile,
    Measurement,
    PlotConfig,
    PlotManager_Layout,
    StartTrigFile,
    StartTrigger,
    StopTrigFile,
    StopTrigger,
    Trigger,
    TriggerLayoutConfiguration,
    TriggerLayoutSettings,
    Unknow,
    Unknown,
    CCPIPM_CSCAPTURE_FILE,
    PlotManager,
    PlotManager_Connection,
    PortfolioFile,
    CCPIPM_CONFIG_FILE,
    FILE_LAYOUT,
    FILE_LAYOUT_CONFIGURATION,
    FILE_MEASUREMENT,
    FILE_TRIGGER_ON_START,
    FILE_TRIGGER_ON_STOP,
    MAT
  }
}
