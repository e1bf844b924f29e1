/*
 * Lets the user pick signals from a tree that has one parent node per measurement document, with
 * that document's Y-axis signals beneath it. The preselected signals are added to the same
 * collection, and the whole collection is bound as the tree's items source. Checking or unchecking
 * a node pushes that state down to its unfiltered descendants. The node and its parent are then
 * recomputed from their children, and become indeterminate when the children disagree.
 * SelectedSignals walks the tree and returns the checked nodes that are signals. OK and Cancel
 * close the window with a true or false dialog result, and F1 or the help button opens a fixed
 * help topic.
 */
namespace torneTec.ModelDesk.PlotManager.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using torneTec.ModelDesk.PlotManager.Properties;
    using global::DevExpress.Xpf.Grid.TreeList;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.ModelDesk.PlotManager.Measurements;
    using global::DevExpress.Xpf.Grid;
    using global::DevExpress.Data.TreeList;
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using torneTec.Common.HelpAccess;

    /// <summary>
    /// Interaction logic for SignalSelectionWindow.xaml
    /// </summary>
    public partial class SignalSelectionWindow : Window
    {
        public SignalSelectionWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A null measurement manager leaves the tree without an items source, so SelectedSignals
        /// then returns an empty list.
        /// </summary>
        public SignalSelectionWindow(List<ISignal> preSelectedSignals, IMeasurementManager measurementManager)
            : this()
        {
            if (measurementManager != null)
            {
                SignalCollection measurementSignals = new SignalCollection();

                foreach (IMeasurement measurement in measurementManager.MeasurementDocuments)
                {
                    SignalTreeNode measurementNode = new SignalTreeNode() { Name = measurement.Name };
                    measurementSignals.Add(measurementNode);

                    foreach (ISignal signal in measurement.YAxisSignals)
                    {
                        // The signal object itself is changed here: its ParentID is set to the new
                        // measurement node's ID, which relates it to that node in the collection.
                        signal.ParentID = measurementNode.ID;
                        measurementSignals.Add(signal);
                    }
                }
                // Add all preselected items which might become filtered afterwards
                measurementSignals.AddSignals(preSelectedSignals);

                this.ConfigureTree(measurementSignals);
            }
        }

        public List<ISignal> SelectedSignals
        {
            get
            {
                List<ISignal> selection = new List<ISignal>();

                // Returns an empty list when the tree is absent or its items source is not an
                // ISignalCollection, as happens when no measurement manager was passed.
                if (this.treeListControl == null || this.treeListControl.ItemsSource is ISignalCollection == false)
                    return selection;

                return this.CheckedNodes.OfType<ISignal>().ToList();
            }
        }

        public List<ITreeElement> CheckedNodes
        {
            get
            {
                List<ITreeElement> checkedNodes = new List<ITreeElement>();

                TreeListNodeIterator iterator = new TreeListNodeIterator(this.treeListControl.View.Nodes);

                while (iterator.MoveNext())
                {
                    // Unchecked nodes and nodes with an indeterminate (null) state are left out,
                    // and checked content that is not an ITreeElement is skipped.
                    if (iterator.Current.IsChecked.HasValue)
                    {
                        if (iterator.Current.IsChecked.Value == true)
                        {
                            ITreeElement checkedNode = iterator.Current.Content as ITreeElement;
                            if (checkedNode != null)
                            {
                                checkedNodes.Add(checkedNode);
                            }
                        }
                    }
                }
                
                return checkedNodes;
            }
        }

        private void ConfigureTree(SignalCollection availableSignals)
        {
            if (availableSignals == null || this.treeListControl == null || this.treeListControl.View == null)
                return;

            this.treeListControl.ItemsSource = availableSignals;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            this.ShowHelp();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void TreeListView_NodeCheckStateChanged(object sender, TreeListNodeEventArgs e)
        {
            // The handler is detached while child and parent states are being set, so those
            // changes do not re-enter this method; it is reattached at the end.
            this.treeListControl.View.NodeCheckStateChanged -= this.TreeListView_NodeCheckStateChanged;

            // An indeterminate state is not pushed down. Only a node that has children and a
            // definite state copies it to its visible, unfiltered descendants, so nodes hidden by
            // a filter keep their own state.
            if (e.Node.IsChecked.HasValue && e.Node.Nodes.Count > 0)
            {
                TreeListNodeIterator iterator = new TreeListNodeIterator(e.Node.Nodes, true);
                while (iterator.MoveNext())
                {
                    if (iterator.Current.IsFiltered == false)
                    {
                        iterator.Current.IsChecked = e.Node.IsChecked.Value;
                    }
                }
            }
            // Only the node itself and its direct parent are recomputed here, each from its own
            // children.
            UpdateNodeCheckedState(e.Node);
            UpdateNodeCheckedState(e.Node.ParentNode);

            this.treeListControl.View.NodeCheckStateChanged += this.TreeListView_NodeCheckStateChanged;
        }

        #region Helper

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                this.ShowHelp();
            }
        }

        private void ShowHelp()
        {
            // F1 and the help button both open the same fixed help topic.
            ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, 29071, HelpCommands.Topic, 0);
        }

        /// <summary>
        /// Updates the checker state of the given node.
        /// </summary>
        /// <param name="node">affected node</param>
        private void UpdateNodeCheckedState(TreeListNode node)
        {
            if (node != null && node.Nodes.Count > 0)
            {
                TreeListNodeIterator children = new TreeListNodeIterator(node.Nodes);
                // The state starts from the first node the iterator yields, and any node that
                // differs turns it to null. For example, checked plus unchecked gives
                // indeterminate, while all checked gives checked.
                bool? checkedState = children.First().IsChecked;
                while (children.MoveNext())
                {
                    if (children.Current.IsChecked != checkedState)
                    {
                        checkedState = null;
                        break;
                    }
                }
                System.Action updateParentCheckedState = () => node.IsChecked = checkedState;

                // Setting the state through the dispatcher at Input priority defers the change
                // until the current event handling has returned.
                this.Dispatcher.BeginInvoke(updateParentCheckedState, System.Windows.Threading.DispatcherPriority.Input, null);
            }
        }
        #endregion
    }
}
