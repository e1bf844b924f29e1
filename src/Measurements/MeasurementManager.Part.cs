using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    public partial class MeasurementManager
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter projectManagerAdapter;
    }
}
