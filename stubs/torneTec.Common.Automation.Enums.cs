// Stand-in for the host program's torneTec.Common.Automation.Enums (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.Automation.Enums
{
  public enum PlotterMode
  {
    Continuous
  }

  public enum SelectionBorderStyle
  {
    DoubleLine
  }
}
