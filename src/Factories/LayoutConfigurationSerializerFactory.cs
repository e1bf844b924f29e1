using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Factories
{
    /// <summary>
    /// Factory for the layout configuration serializer.
    /// </summary>
    public class LayoutConfigurationSerializerFactory : ILayoutConfigurationSerializerFactory
    {
        /// <summary>
        /// Creates a layout serializer instance.
        /// </summary>
        /// <param name="messageManager">The message wrapper.</param>
        /// <param name="serializationHelper">The serialization helper.</param>
        /// <param name="projectManagerAdapter">The project manager adapter.</param>
        /// <param name="layoutConfigurationManager">The layout configuration manager.</param>
        /// <returns>An LayoutConfigurationSerializer object if successfully created, null otherwise.</returns>
        public ILayoutConfigurationSerializer Create(IMessageWrapperExt messageManager, ISerializationHelper serializationHelper, IMDLDProjectManagerAdapter projectManagerAdapter, ILayoutConfigurationManager layoutConfigurationManager)
        {
            // Any exception from the constructor is swallowed. Callers must check for null instead
            // of catching an error.
            try
            {
                return new LayoutConfigurationSerializer(messageManager, serializationHelper, projectManagerAdapter, layoutConfigurationManager);
            }
            catch
            {
                // The cause of the failure is not kept or reported anywhere.
                return null;
            }
        }
    }
}
