// Stand-in for the host program's road generator (torneTec.ModelDesk.RoadGenerator) as the data supply of its roads:
// activating a road of the project's pool makes it the experiment's active road.
using System.IO;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.RoadGenerator
{
  public interface IDSRoadDataSupply
  {
    void Activate(string newRoadMDFFile);
  }

  /// <summary>The roads of the host's project (the road generator's storage folder).</summary>
  public class RoadDataSupply : IDSRoadDataSupply
  {
    /// <summary>Makes the road file (an absolute path) the active road.</summary>
    public void Activate(string newRoadMDFFile)
    {
      string file = Path.GetFullPath(newRoadMDFFile.Replace('\\', Path.DirectorySeparatorChar));
      if (!File.Exists(file))
      {
        throw new FileNotFoundException("The road does not exist.", file);
      }
      ComponentsCollectionAdapter.Instance.GetInterface<ProjectManager>().ActiveContents[ExperimentContentType.SCEnterRoadEnv] = file;
    }
  }
}
