// Stand-in for the host program's torneTec.ModelDesk.BaseLibraries.ProjectAccess (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.BaseLibraries.ProjectAccess
{
  public enum ReferencedItemTypes
  {
    measurement,
    plotLayout,
    startTrigger,
    stopTrigger
  }

  public interface IProjectPoolAdapter
  {
    string GetStoragePath(string componentName, string relPath);
    void AddFileToProject(string componentName, string relPath, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType measurement);
    bool BelongsToProject(string componentName, string relPath, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType measurement);
  }

  public interface IProjectPoolAdapterHolder
  {
    torneTec.ModelDesk.BaseLibraries.ProjectAccess.IProjectPoolAdapter Instance { get; }
  }

  public class ProjectPoolAdapterHolder : IProjectPoolAdapterHolder
  {
    public torneTec.ModelDesk.BaseLibraries.ProjectAccess.IProjectPoolAdapter Instance { get; set; }
  }

  public static class ProjectPoolAdapter
  {
    public static string GetStoragePath(string componentName) { throw new System.NotImplementedException(); }
    public static IEnumerable<string> GetAvailableObjects(string componentName, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType all) { throw new System.NotImplementedException(); }
  }
}
