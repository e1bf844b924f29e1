// Stand-in for the host program's torneTec.ModelDesk.ProjectAccessInterfaces.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ProjectAccessInterfaces.Interfaces
{
  public interface IDSProjectDataSupport
  {
    torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ProjectDataSupportResult AddFile(string filePath, torneTec.ModelDesk.ProjectAccessInterfaces.Enums.DataFileType typeFilter);
    torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ProjectDataSupportResult RemoveFile(string filePath);
    int StartSupport();
    int EndSupport();
  }

  public interface IDSProjectDataSupport2
  {
    torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ProjectDataSupportResult AddFile(string filePath, torneTec.ModelDesk.ProjectAccessInterfaces.Enums.DataFileType typeFilter, bool overwriteExisting);
  }

  public interface IDSProjectDataSupport3
  {
    bool CreateFile(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType type, string name, bool overwriteExisting);
  }
}
