/*
 * Relays experiment item-insertion notices from an experiment content provider to .NET subscribers
 * of the InsertItem event. Connect registers this object under the notification interface's GUID
 * and keeps the returned cookie, which Disconnect needs in order to unregister. Dispose
 * disconnects and drops the provider, after which Connect does nothing.
 */
namespace torneTec.ModelDesk.PlotManager.Adapter
{
    using System;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.MDLDProjectManagerInternalLib;

    public class MDLDProjectManagerEvents : IDsExperimentChangeNotification, IDisposable
    {
        public event ExperimentChangeNotificationHandler InsertItem;
        private IDSExperimentContentSupport m_ExperimentContentSupport;
        private uint m_Cookie;

        public MDLDProjectManagerEvents(IDSExperimentContentSupport idsExperimentContentSupport)
        {
            m_ExperimentContentSupport = idsExperimentContentSupport;
        }

        public void Connect()
        {
            if (m_ExperimentContentSupport != null)
            {
                Guid guid = typeof(IDsExperimentChangeNotification).GUID;
                m_Cookie = m_ExperimentContentSupport.RegisterForNotification(ref guid, this);
            }
        }

        public void Disconnect()
        {
            // A zero cookie means not registered, so calling Disconnect or Dispose twice makes
            // only one unregister call.
            if (m_ExperimentContentSupport != null && m_Cookie != 0)
            {
                Guid guid = typeof(IDsExperimentChangeNotification).GUID;
                m_ExperimentContentSupport.UnregisterForNotification(ref guid, m_Cookie);
                m_Cookie = 0;
            }
        }

        int IDsExperimentChangeNotification.InsertItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem Item, torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem ParentItem, int Flags)
        {
            // The provider receives 0 whether or not any handler is attached.
            int returnCode = 0;
            if (this.InsertItem != null)
            {
                this.InsertItem(Item, ParentItem, Flags);
            }

            return returnCode;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Disconnect();
            m_ExperimentContentSupport = null;
        }

        #endregion
    }
}
