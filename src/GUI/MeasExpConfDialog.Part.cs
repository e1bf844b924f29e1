using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public partial class MeasExpConfDialog
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter m_projectManagerAdapter;
    }
}
