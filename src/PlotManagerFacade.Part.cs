using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager
{
  public partial class PlotManagerFacade
  {
    /// <summary>Migrates the component's files of older versions.</summary>
    private MigrationManager migrationManager;
    /// <summary>The adapter to the host's project manager.</summary>
    private Adapter.MDLDProjectManagerAdapter projectManagerAdapter;
  }
}
