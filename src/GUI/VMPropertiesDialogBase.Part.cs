using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public abstract partial class VMPropertiesDialogBase
    {
        /// <summary>The adapter to the host's project manager.</summary>
        protected IMDLDProjectManagerAdapter projectManagerAdapter;
    }
}
