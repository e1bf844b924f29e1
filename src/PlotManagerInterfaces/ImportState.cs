using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum ImportState
  {
    OriginalName,
    OverwriteAll,
    OverwriteImport,
    OverwriteNone,
    PerFile
  }
}
