namespace torneTec.ModelDesk.PlotManager.Factories
{
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using torneTec.ModelDesk.PlotManagerInterfaces.Factories;

    /// <summary>
    /// This factory instantiate a IProgressbarProvider depending on the
    /// given runtime version.
    /// </summary>
    public class ProgressbarProviderFactory : IProgressbarProviderFactory
    {
        /// <summary>
        /// Creates a ModelDesk ProgressbarProvider
        /// </summary>
        /// <returns>ModelDesk progressbar provider.</returns>
        public torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider Create()
        {
            // Always creates the same provider type with no arguments, and a new instance on every
            // call.
            return new torneTec.ModelDesk.BaseLibraries.FrameSupport.ProgressBarProvider();
        }
    }
}
