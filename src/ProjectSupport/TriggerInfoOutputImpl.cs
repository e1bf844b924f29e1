/*
 * Keeps only the file name part of the path given at construction, e.g. "results/run1.mat" gives
 * "run1.mat".
 */
using System.IO;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
    internal class TriggerInfoOutputImpl : IDSTriggerInfoOutput
    {
        private string fileName = string.Empty;

        public TriggerInfoOutputImpl(string absoluteFilePath)
        {
            fileName = Path.GetFileName(absoluteFilePath);
        }

        public string FileName
        {
            get => fileName;
        }
    }
}
