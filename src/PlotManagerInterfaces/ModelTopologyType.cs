using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum ModelTopologyType
  {
    MPLAB,
    mttUndefined,
    mttMultiProcessor,
    mttSingleProcessor
  }
}
