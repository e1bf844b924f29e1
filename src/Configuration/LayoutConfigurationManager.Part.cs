using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Configuration
{
    public partial class LayoutConfigurationManager
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter projectManagerAdapter;
    }
}
