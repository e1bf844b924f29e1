namespace torneTec.ModelDesk.PlotManager.Factories
{
    using torneTec.ModelDesk.PlotManager.Model;
    using torneTec.ModelDesk.PlotManagerInterfaces;

    /// <summary>
    /// The model structure factory class.
    /// </summary>
    public class ModelStructureFactory : IModelStructureFactory
    {
        /// <summary>
        /// Create a model structure instance.
        /// </summary>
        /// <param name="structureFilePath">
        /// The ModelDesk project structure file path.
        /// </param>
        /// <param name="modelTopologyType">
        /// The model topology type
        /// </param>
        /// <param name="messageWrapper">
        /// The message Wrapper
        /// </param>
        /// <param name="serializationHelper">
        /// The serialization Helper
        /// </param>
        /// <returns>
        /// A ModelStructure instance.
        /// </returns>
        public IModelStructure Create(string structureFilePath, ModelTopologyType modelTopologyType, IMessageWrapperExt messageWrapper, ISerializationHelper serializationHelper)
        {
            // All arguments are passed straight through, and a new instance is created on every
            // call.
            return new ModelStructure(structureFilePath, modelTopologyType, messageWrapper, serializationHelper);
        }
    }
}
