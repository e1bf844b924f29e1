/*
 * Tree list whose nodes are all created as DsCTreeListNode, so that appended nodes can carry a
 * Signal.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using torneTec.ModelDesk.PlotManager.Measurements;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public class DsCTreeList : TreeList
    {
        public DsCTreeList()
        {
        }

        /// <summary>
        /// Every node the base list builds comes from here, which the cast in AppendNode relies on;
        /// tag is not used.
        /// </summary>
        protected override TreeListNode CreateNode(int nodeID, TreeListNodes owner, object tag)
        {
            return new DsCTreeListNode(nodeID, owner);
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, Signal signal)
        {
            DsCTreeListNode newDsCNode = (DsCTreeListNode)AppendNode(nodeData, parentNode);
            // When the base append returns null, null is returned and no signal is set.
            if (newDsCNode != null)
            {
                newDsCNode.Signal = signal;
            }
            return newDsCNode;
        }
    }
}
