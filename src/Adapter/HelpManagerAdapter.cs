using torneTec.Common.HelpAccess;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Shows the help topics of the WinForms dialogs through the host's help manager.
    /// </summary>
    internal static class HelpManagerAdapter
    {
        /// <summary>
        /// Shows the help topic with the given ID for the window with the given handle.
        /// </summary>
        internal static void DisplayHelp(int helpId, int windowHandle)
        {
            ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, helpId, HelpCommands.HelpContext, windowHandle);
        }
    }
}
