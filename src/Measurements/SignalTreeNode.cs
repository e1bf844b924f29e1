/*
 * A serializable tree node that groups signals in a SignalCollection; it gets a fresh ID on
 * construction, starts with no parent and an empty FullPath, while Name stays null until set.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    [Serializable]
    public class SignalTreeNode : ISignalTreeNode
    {
        public SignalTreeNode()
        {
            this.ID = Guid.NewGuid();
            this.ParentID = Guid.Empty;
            FullPath = string.Empty;
        }

       #region ITreeElement Members

        public Guid ID { get; private set; }

        public Guid ParentID { get; set; }

        #endregion

        #region ISignalTreeNode Members

        public string Name { get; set; }

        public string FullPath { get; set; }

        #endregion
    }
}
