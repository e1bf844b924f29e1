/*
 * Shows one measurement's signal collection as a tree and lets the user drag selected signals out
 * of it. A left-button press records the start point. When the mouse then moves beyond the system
 * drag threshold with the button down over a row, each unfiltered selected element contributes its
 * measurement ID and full path pair: a signal adds itself, and any other element adds the signals
 * found beneath it. Duplicate pairs are removed. If any pairs remain, the list starts a drag under
 * the variable-description clipboard format that allows copy, move or link. Toolbar items expand
 * or collapse all nodes.
 */
namespace torneTec.ModelDesk.PlotManager.GUI
{
    using global::DevExpress.Xpf.Bars;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.ComponentModel;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using global::DevExpress.Xpf.Grid;
    using torneTec.ModelDesk.PlotManager.Measurements;
    using System.Collections.Generic;
    using global::DevExpress.Data.TreeList;
    using torneTec.Visualization.Layouter;
    using System.Linq;
    using Microsoft.Win32;
    using torneTec.Visualization;

    /// <summary>
    /// Interaction logic for SignalTree.xaml
    /// </summary>
    public partial class SignalTree : UserControl
    {
        #region Constructors

        public SignalTree()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A null measurement leaves MeasurementID at its default value and the tree without an
        /// items source.
        /// </summary>
        public SignalTree(IMeasurement measurement) : this()
        {
            if (measurement != null)
            {
                this.MeasurementID = measurement.MeasurementID;
                this.treeListControl.ItemsSource = measurement.SignalCollection;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// SignalSelectorView matches tabs to measurements by this ID when it removes one.
        /// </summary>
        public Guid MeasurementID { get; private set; }

        /// <summary>
        /// Gets or sets the point of the start of a drag and drop action
        /// </summary>
        private Point DragDropStartPoint { get; set; }
        #endregion

        #region Private methods

        /// <summary>
        /// Handles the clicks on barbuttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void barButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The action is chosen by comparing the item's content text; an item with any other
            // content does nothing.
            if (e.Item.Content.Equals("Expand All"))
            {
                this.treeListControl.View.ExpandAllNodes();
            }
            else if (e.Item.Content.Equals("Collapse All"))
            {
                this.treeListControl.View.CollapseAllNodes();
            }
        }
        #region Drag and Drop

        /// <summary>
        /// Sets the start point for the potential drag and drop operation for a signal
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken with a null argument, the same reference that MouseMove uses,
            // so the difference between the two reflects actual pointer movement.
            this.DragDropStartPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Initiates a drag and drop operation for a selected signal if all conditions are met.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeListControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(null);
            // For example, a press at (100,100) and a pointer now at (103,106) give a diff of
            // (-3,-6). With a vertical threshold of 4, the absolute value 6 exceeds it, so a drag
            // starts.
            Vector diff = this.DragDropStartPoint - currentPoint;

            // The row under the pointer must resolve to a node; moving over empty space with the
            // button down starts nothing.
            int rowHandle = this.treeListControl.View.GetRowHandleByMouseEventArgs(e);
            TreeListNode rowHandleNode = this.treeListControl.View.GetNodeByRowHandle(rowHandle);

            if (e.LeftButton == MouseButtonState.Pressed && rowHandleNode != null)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    List<KeyValuePair<Guid, string>> signals = new List<KeyValuePair<Guid, string>>();

                    // Go through selection and determine/store all signals contained in it
                    foreach (object selectedElement in this.treeListControl.SelectedItems)
                    {
                        TreeListNode selectedNode = this.treeListControl.View.GetNodeByContent(selectedElement);
                        // Selected elements that are hidden by a filter contribute nothing to the
                        // drag.
                        if (selectedNode != null && selectedNode.IsFiltered == false)
                        {
                            if (selectedElement is ISignal)
                            {
                                ISignal selectedSignal = selectedElement as ISignal;
                                signals.Add(new KeyValuePair<Guid, string>(selectedSignal.MeasurementID, selectedSignal.FullPath));
                            }
                            else
                            {
                                // A non-signal selection, such as a measurement or group node,
                                // adds the signals returned with recursive false and visibleOnly
                                // false, so collapsed children are still counted.
                                foreach (ISignal signal in this.GetChildSignals(selectedElement as ITreeElement, false, false))
                                {
                                    signals.Add(new KeyValuePair<Guid, string>(signal.MeasurementID, signal.FullPath));
                                }
                            }
                        }
                    }
                    // Distinct compares KeyValuePair structs by their key and value, so a signal
                    // selected directly and also reached through its parent appears only once.
                    signals = signals.Distinct().ToList();

                    if (signals.Any())
                    {
                        DataObject dragData = new DataObject(ClipboardDataFormats.VariableDescription, signals);
                        // DoDragDrop blocks until the drop completes or is cancelled.
                        DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                    }
                }
            }
        }
        #endregion

        #region Utility

        /// <summary>
        /// Nodes that have children are never added themselves; when recursive is true, the method
        /// calls itself on them. A leaf is added only when it is unfiltered and its content is an
        /// ISignal.
        /// </summary>
        private List<ISignal> GetChildSignals(ITreeElement parent, bool recursive, bool visibleOnly)
        {
            List<ISignal> childSignals = new List<ISignal>();

            TreeListNodeIterator iterator = new TreeListNodeIterator(this.treeListControl.View.GetNodeByContent(parent), visibleOnly);
            while (iterator.MoveNext())
            {
                if (iterator.Current.HasChildren)
                {
                    if (recursive)
                    {
                        childSignals.AddRange(this.GetChildSignals((iterator.Current.Content as ITreeElement), true, visibleOnly));
                    }
                }
                else if (iterator.Current.IsFiltered == false && iterator.Current.Content is ISignal)
                {
                    // Leaf content that is not an ISignal, such as an empty group, is skipped.
                    childSignals.Add(iterator.Current.Content as ISignal);
                }
            }
            return childSignals;
        }
        #endregion
        #endregion


    }
}
