// Stand-in for the host program's file-system wrappers (torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils):
// thin wrappers of System.IO.
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils
{
  public class FileWrapperHolder : IFileWrapperHolder
  {
    public IFileWrapper Instance { get; } = new FileWrapper();
  }

  public class PathWrapperHolder : IPathWrapperHolder
  {
    public IPathWrapper Instance { get; } = new PathWrapper();
  }

  internal class FileWrapper : IFileWrapper
  {
    public bool Exists(string filePathWithName) { return System.IO.File.Exists(filePathWithName); }
  }

  internal class PathWrapper : IPathWrapper
  {
    public string GetFileNameWithoutExtension(string path) { return System.IO.Path.GetFileNameWithoutExtension(path); }
  }
}
