// Stand-in for the host program's traffic editor (torneTec.ModelDesk.TrafficEditor) as the data supply of its traffic
// scenarios: activating a scenario of the project's pool makes it the experiment's active scenario.
using System.IO;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.TrafficEditor
{
  public interface IDsTrafficDataSupply
  {
    void Activate(string itemName);
  }

  /// <summary>The traffic scenarios of the host's project (the traffic editor's storage folder).</summary>
  public class TrafficDataSupply : IDsTrafficDataSupply
  {
    /// <summary>Makes the scenario (a file name in the storage folder) the active scenario.</summary>
    public void Activate(string itemName)
    {
      ProjectManager project = ComponentsCollectionAdapter.Instance.GetInterface<ProjectManager>();
      string file = Path.Combine(project.GetStoragePath("trafficeditor", ScopeType.Experiment, string.Empty), itemName);
      if (!File.Exists(file))
      {
        throw new FileNotFoundException("The traffic scenario does not exist.", file);
      }
      project.ActiveContents[ExperimentContentType.SCEnterTrafficEnv] = file;
    }
  }
}
