using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>What an import does with a file that exists already (kept for the files of one import session).</summary>
  public enum ImportState
  {
    /// <summary>Ask the user for each file.</summary>
    PerFile = 0,
    /// <summary>Overwrite every existing file without asking.</summary>
    OverwriteAll = 1,
    OverwriteImport = OverwriteAll,
    /// <summary>Keep every existing file without asking.</summary>
    OverwriteNone = 2,
    /// <summary>Do not overwrite: the host's "save it under a different name" (the adapter keeps the existing file).</summary>
    OriginalName = 3
  }
}
