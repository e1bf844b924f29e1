using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum StructElemType
  {
    siDoubleArray,
    siInt32Array
  }
}
