using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager
{
    internal partial class ProjectMigrationSupportImpl
    {
        /// <summary>Migrates the component's files.</summary>
        private IMigrationManager migrationManager;
    }
}
