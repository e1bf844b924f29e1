// Stand-in for the host program's parameter-set support (torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces),
// which the host's project data supply offers: activating a parameter set of the project's pool makes it the
// experiment's active parameter set.
using System.IO;
using torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces
{
  /// <summary>Activates a parameter set of the experiment.</summary>
  public interface IParameterSetSupport
  {
    void Activate(string itemName, string variant);
  }
}

namespace torneTec.ProjectExperimentInternalLib5
{
  public partial class ProjectManager : IParameterSetSupport
  {
    /// <summary>Makes the parameter set (a file name in the parametrization's storage folder) the active one.</summary>
    public void Activate(string itemName, string variant)
    {
      string file = Path.Combine(GetStoragePath("mdldparameterization", ScopeType.Experiment, string.Empty), itemName);
      if (!File.Exists(file))
      {
        throw new FileNotFoundException("The parameter set does not exist.", file);
      }
      ActiveContents[ExperimentContentType.SCEnterParameterSet] = file;
    }
  }
}
