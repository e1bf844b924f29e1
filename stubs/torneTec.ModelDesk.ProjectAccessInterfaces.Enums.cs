// Stand-in for the host program's torneTec.ModelDesk.ProjectAccessInterfaces.Enums (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ProjectAccessInterfaces.Enums
{
  public enum ProjectDataSupportResult
  {
    Error,
    ProjectDataSupportFailed,
    ProjectDataSupportOk,
    ProjectDataWrongFileType,
    OK
  }

  public enum DataFileType
  {
    AllFiles,
    None,
    Dscfx_pd
  }

  public enum ItemFlags
  {
    NO_FLAGS,
    OVERWRITE_ON_CREATION
  }
}
