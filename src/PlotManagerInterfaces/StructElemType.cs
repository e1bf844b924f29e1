using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The element type code written as "Type" into the MAT file's user data structure and read back.</summary>
  public enum StructElemType
  {
    siDoubleArray = 0,
    siInt32Array = 1
  }
}
