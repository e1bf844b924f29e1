using MDLDParameterizationInternalLib;
using MDLDProjectManagerInternalLib;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.RoadGenerator;
using torneTec.ModelDesk.TrafficEditor;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    ///     Extends the adapter with the following functionality:
    ///     <list type="bullet">
    ///         <item>Returns the interface of the experiment configuration component</item>
    ///         <item>Returns the interface of the experiment content support component</item>
    ///         <item>Returns the interface of the experiment modification component</item>
    ///     </list>
    /// </summary>
    internal class ComponentsCollectionAdapterExtensions
    {
        /// <summary>
        /// Created lazily on first use; the check is not locked, so two threads racing on first
        /// access may each build an instance.
        /// </summary>
        private static ComponentsCollectionAdapterExtensions instance;

        public static ComponentsCollectionAdapterExtensions Instance => instance ?? (instance = new ComponentsCollectionAdapterExtensions());

        /// <summary>
        /// Each of these properties asks the component collection again on every read rather than
        /// caching the result.
        /// </summary>
        public IDSExperimentConfiguration ExperimentConfiguration => ComponentsCollectionAdapter.Instance.GetInterface<IDSExperimentConfiguration>();

        public IDSExperimentContentSupport ExperimentContentSupport => ComponentsCollectionAdapter.Instance.GetInterface<IDSExperimentContentSupport>();

        public IDSExperimentModification ExperimentModification => ComponentsCollectionAdapter.Instance.GetInterface<IDSExperimentModification>();

        public IDsTrafficDataSupply TrafficDataSupply => ComponentsCollectionAdapter.Instance.GetInterface<IDsTrafficDataSupply>();

        public IDSRoadDataSupply RoadDataSupply => ComponentsCollectionAdapter.Instance.GetInterface<IDSRoadDataSupply>();

        /// <summary>
        ///     Retrieves the parametrization interface of the project.
        /// </summary>
        internal IDSParameterization GetParametrizationInterface()
        {
            // Stays null when the component collection offers no parameterization component or
            // when its object does not implement IDSParameterization.
            IDSParameterization parameterization = null;
            _MDLDParameterization parameterizationComponent = ComponentsCollectionAdapter.Instance.GetInterface<_MDLDParameterization>();
            if (parameterizationComponent != null)
            {
                parameterization = parameterizationComponent.Parameterization as IDSParameterization;
            }

            return parameterization;
        }
    }
}
