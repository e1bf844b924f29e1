/*
 * A DevExpress tree-list node that also holds a measurement Signal, so a node can be mapped back
 * to its signal.
 */
using DevExpress.XtraTreeList.Nodes;
using torneTec.ModelDesk.PlotManager.Measurements;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public class DsCTreeListNode : TreeListNode
    {
        private Signal m_signal;

        public DsCTreeListNode(int id, TreeListNodes owner)
            : base(id, owner)
        {
        }

        public Signal Signal
        {
            get { return m_signal; }
            set { m_signal = value; }
        }
    }
}
