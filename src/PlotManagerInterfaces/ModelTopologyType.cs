using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The processor topology of the active model.</summary>
  public enum ModelTopologyType
  {
    mttUndefined = 0,
    mttSingleProcessor = 1,
    /// <summary>Multi-processor: the MP application name of a capture is kept.</summary>
    mttMultiProcessor = 2,
    MPLAB = mttMultiProcessor
  }
}
