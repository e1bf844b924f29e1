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
    public IProjectPoolAdapter Instance { get; } = new ProjectPool();
  }

  /// <summary>The pool of the open project: files below its storage folder.</summary>
  internal class ProjectPool : IProjectPoolAdapter
  {
    public string GetStoragePath(string componentName, string relPath)
    {
      return System.IO.Path.Combine(ProjectPoolAdapter.StoragePath, relPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
    }

    public bool BelongsToProject(string componentName, string relPath, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType)
    {
      return System.IO.File.Exists(GetStoragePath(componentName, relPath));
    }

    public void AddFileToProject(string componentName, string relPath, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType)
    {
      if (!BelongsToProject(componentName, relPath, contentType))
      {
        throw new System.IO.FileNotFoundException("The file is not in the project's storage folder.", relPath);
      }
    }
  }

  /// <summary>
  /// The project pool: the component's folders of the open project on disk.
  /// </summary>
  public static class ProjectPoolAdapter
  {
    /// <summary>The component's storage folder in the open project; set by the host.</summary>
    public static string StoragePath { get; set; }

    /// <summary>The pool folders, relative to the storage folder, that hold each content type; set by the host.</summary>
    public static Dictionary<torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType, string[]> PoolFolders { get; } =
      new Dictionary<torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType, string[]>();

    public static string GetStoragePath(string componentName) { return StoragePath; }

    /// <summary>The files in the pool folders of the content type, relative to the storage folder.</summary>
    public static IEnumerable<string> GetAvailableObjects(string componentName, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType all)
    {
      var files = new List<string>();
      if (PoolFolders.TryGetValue(contentType, out string[] folders))
      {
        foreach (string folder in folders)
        {
          string path = System.IO.Path.Combine(StoragePath, folder);
          if (System.IO.Directory.Exists(path))
          {
            foreach (string file in System.IO.Directory.GetFiles(path))
            {
              files.Add(System.IO.Path.Combine(folder, System.IO.Path.GetFileName(file)));
            }
          }
        }
      }
      return files;
    }
  }
}
