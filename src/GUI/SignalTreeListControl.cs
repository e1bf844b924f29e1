/*
 * Rebinds the Select All command for this tree list so that it selects every node, including
 * nested child nodes, as one batched selection change.
 */
using DevExpress.Xpf.Core.FilteringUi;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public class SignalTreeListControl:TreeListControl
    {
        static SignalTreeListControl()
        {
            // The binding is registered once for the class, so every instance sends Select All
            // here; CanSelectAll decides whether the command is enabled.
            CommandManager.RegisterClassCommandBinding(typeof(SignalTreeListControl), new CommandBinding(ApplicationCommands.SelectAll, (d, e) => ((SignalTreeListControl)d).CustomSelectAll(),
                (d, e) => ((SignalTreeListControl)d).CanSelectAll(d, e)));
        }
        void CustomSelectAll()
        {
            BeginSelection();
            // The finally block ensures EndSelection runs even if selecting a node throws, so the
            // control is never left stuck mid-batch.
            try
            {
                // Clearing first makes the final selection exactly the set of walked nodes.
                SelectedItems.Clear();
                foreach (TreeListNode node in new TreeListNodeIterator(View.Nodes, recursive: true))
                {
                    SelectItem(node);
                }
            }
            finally
            {
                EndSelection();
            }
        }
    }
}
