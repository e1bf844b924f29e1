/*
 * Names the two modes a description dialog can be used in: creating something new or showing
 * properties.
 */
using System.Windows.Forms;


using DevExpress.XtraPrinting.Native;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager;
using torneTec.ModelDesk.PlotManager.Measurements;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public enum DescriptionDialogUsageType
    {
        CreateNew,
        ShowProperties
    };
}
