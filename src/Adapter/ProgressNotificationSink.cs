/*
 * Receives progress-window callbacks and acts on only one of them: each new activity is handed to
 * the parent ProgressbarProvider for registration. Initialization, deletion and progress changes
 * are ignored.
 */
using torneTec.Common.ProgressWindow;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Implements interface <see cref="IProgressNotificationSink"/>.
    /// </summary>
    internal class ProgressNotificationSink : IProgressNotificationSink
    {
        // Fields
        private ProgressbarProvider m_ParentProvider;

        // Methods
        internal ProgressNotificationSink(ProgressbarProvider parent)
        {
            // The parent may be null; OnNewActivity checks for that case.
            this.m_ParentProvider = parent;
        }

        public void InitializeActivity(_ProgressActivity ProgressActivity)
        {
        }

        public int OnAbortAction(_ProgressActivity Activity)
        {
            // Every abort request gets the same fixed answer, whatever the activity.
            return 1;
        }

        public void OnDeleteActivity(_ProgressActivity Activity, 
            _ProgressWindow ProgressWindow)
        {
        }

        public void OnNewActivity(_ProgressActivity Activity, 
            _ProgressWindow ProgressWindow)
        {
            // A sink built without a parent drops new activities instead of throwing.
            if (this.m_ParentProvider != null)
            {
                this.m_ParentProvider.RegisterActivity(Activity);
            }
        }

        public void OnProgressChange(_ProgressActivity ProgressActivity, 
            int ProgressValue)
        {
        }    
    }
}
