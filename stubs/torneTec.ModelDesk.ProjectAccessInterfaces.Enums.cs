// Stand-in for the host program's torneTec.ModelDesk.ProjectAccessInterfaces.Enums (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ProjectAccessInterfaces.Enums
{
  /// <summary>The result of a project data call (import, add, remove a file).</summary>
  public enum ProjectDataSupportResult
  {
    OK = 0,
    ProjectDataSupportOk = OK,
    Error = 1,
    ProjectDataSupportFailed = Error,
    /// <summary>The file is of no type the component handles (or did not pass its schema check).</summary>
    ProjectDataWrongFileType = 2
  }

  /// <summary>The file type filter of an import.</summary>
  public enum DataFileType
  {
    /// <summary>No filter: a file of any type.</summary>
    AllFiles = 0,
    None = AllFiles,
    /// <summary>Project data files only.</summary>
    Dscfx_pd = 1
  }

  /// <summary>Flags of an added project item; passed in AddFile's flags, beside ConflictResolutionState.</summary>
  public enum ItemFlags
  {
    NO_FLAGS = 0,
    /// <summary>Overwrite an item of the same name.</summary>
    OVERWRITE_ON_CREATION = 1
  }
}
