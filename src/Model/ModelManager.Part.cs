using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Model
{
    public partial class ModelManager
    {
        /// <summary>
        /// The model of a real-time platform (a <see cref="RealtimeModel"/>), active when the
        /// parametrization's simulation model type is a real-time one.
        /// </summary>
        private ISimulationModel hardwareModel;
    }
}
