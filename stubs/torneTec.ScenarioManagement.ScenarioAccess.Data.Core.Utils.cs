// Stand-in for the host program's torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils
{
  public class FileWrapperHolder : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IFileWrapperHolder
  {
    public torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IFileWrapper Instance { get; }
  }

  public class PathWrapperHolder : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IPathWrapperHolder
  {
    public torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IPathWrapper Instance { get; set; }
  }
}
