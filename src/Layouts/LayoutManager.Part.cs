using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Layouts
{
    public partial class LayoutManager
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter projectManagerAdapter;
    }
}
