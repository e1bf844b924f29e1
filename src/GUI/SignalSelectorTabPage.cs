/*
 * A tab page that hosts one SignalSelectorControl created in its constructor. FillTreeList loads a
 * signal collection into that control, then collapses it and finalizes its initialization.
 */
using System.Windows.Forms;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public class SignalSelectorTabPage : TabPage
    {
        private SignalSelectorControl m_signalSelectorControl;

        public SignalSelectorTabPage()
        {
            this.m_signalSelectorControl = new SignalSelectorControl();
            this.Controls.Add(this.m_signalSelectorControl);
        }

        public void FillTreeList(ISignalCollection signalCollection)
        {
            if (m_signalSelectorControl != null)
            {
                if (signalCollection != null)
                {
                    this.m_signalSelectorControl.FillTreeList(signalCollection, null);
                }
                // Collapsing and finalizing also run for a null collection, so the control still
                // ends up initialized, just without signals loaded here.
                this.m_signalSelectorControl.CollapseAll();
                this.m_signalSelectorControl.FinalizeInitialization();
            }
        }   
    }
}
