using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.PlotManager.Serialization
{
    public partial class SerializationHelper
    {
        /// <summary>The adapter to the host's project manager.</summary>
        private IMDLDProjectManagerAdapter mdldProjectManagerAdapter;

        /// <summary>
        /// The file path relative to the storage folder for a file name that carries its extension.
        /// </summary>
        public string GenerateRelativeFilePath(FileTypes fileType, string fileName)
        {
            return this.GenerateRelativeFilePath(fileType, fileName, null);
        }

        /// <summary>
        /// The name of the file with its extension, relative to the pool folder of the file type,
        /// for a file name given relative to the storage folder.
        /// </summary>
        public string FileNameWithExtension(string selectedFile, FileTypes fileType)
        {
            return this.FileNameWithExtension(selectedFile, fileType, false);
        }

        /// <summary>
        /// The absolute path of a file of the experiment.
        /// </summary>
        public string GenerateAbsoluteFilePath(FileTypes fileType, string fileName, string extension)
        {
            return this.GenerateAbsoluteFilePath(fileType, fileName, extension, ScopeType.Experiment);
        }

        /// <summary>
        /// The absolute path of a file of the experiment whose name carries its extension.
        /// </summary>
        public string GenerateAbsoluteFilePath(FileTypes fileType, string fileName)
        {
            return this.GenerateAbsoluteFilePath(fileType, fileName, null);
        }
    }
}
