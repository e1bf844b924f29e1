/*
 * Shows signals from an ISignalCollection in a DsCTreeList and lets the user drag one signal out
 * of it. The constructor runs InitializeComponent and then InitializeControls, which creates the
 * tree list and its three columns. FillTreeList can only add nodes after that. MouseDown saves a
 * hit test in dragTreeHitInfo, and MouseMove reads it to decide when a drag begins. GetFullPath
 * and CollapseAll work on nodes that are already in the tree.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Visualization.Layouter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.ModelDesk.PlotManager.GUI
{
  /// <summary>
  /// User control for Signal selector.
  /// </summary>
  public class SignalSelectorControl : System.Windows.Forms.UserControl
  {
    private DsCTreeList m_signalTreeList;
    private TreeListColumn m_tlColumnName;
    private TreeListColumn m_tlColumnUnit;
    private TreeListColumn m_tlColumnDescription;
    /// <summary>
    /// Hit test from the last left press made with no modifier keys. Null means no drag can start
    /// until the next such press.
    /// </summary>
    private TreeListHitInfo dragTreeHitInfo;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="SignalSelectorControl" /> class.
    /// </summary>
    public SignalSelectorControl()
    {
      InitializeComponent();
      this.Dock = DockStyle.Fill;
      // The tree list is only created here, so the tree does not exist for FillTreeList or
      // CollapseAll until the constructor has finished.
      InitializeControls();
    }

    #region Initialization

    private void InitializeControls()
    {
      // 
      // Signal tree list
      // 
      m_signalTreeList = new DsCTreeList();
      m_signalTreeList.Dock = DockStyle.Fill;
      m_signalTreeList.TabIndex = 0;
      m_signalTreeList.OptionsView.AutoWidth = false;
      m_signalTreeList.BestFitVisibleOnly = true;
      m_signalTreeList.RowHeight = 20;

      // Drops are refused and node dragging is off, so the only drag is the one MouseMove starts
      // by hand.
      m_signalTreeList.AllowDrop = false;
      m_signalTreeList.OptionsBehavior.AutoFocusNewNode = true;
      m_signalTreeList.OptionsBehavior.AutoMoveRowFocus = true;
      m_signalTreeList.OptionsBehavior.DragNodes = false;
      m_signalTreeList.OptionsBehavior.AllowExpandOnDblClick = true;
      m_signalTreeList.OptionsBehavior.Editable = true;
      // This replaces the false set above, so AutoWidth ends up true.
      m_signalTreeList.OptionsView.AutoWidth = true;
      m_signalTreeList.OptionsView.ShowIndicator = false;

      m_signalTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
      m_signalTreeList.OptionsMenu.EnableColumnMenu = false;

      m_signalTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
      m_signalTreeList.LookAndFeel.UseWindowsXPTheme = true;
      m_signalTreeList.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

      // Together these two handlers start a drag: the press records where it hit, and a later move
      // decides whether the drag begins.
      m_signalTreeList.MouseDown += new MouseEventHandler(treeList1_MouseDown);
      m_signalTreeList.MouseMove += new MouseEventHandler(treeList1_MouseMove);

      m_tlColumnName = new TreeListColumn();
      m_tlColumnName.Caption = Properties.Resources.IDS_COL_NAME;
      m_tlColumnName.Name = "Name";
      m_tlColumnName.VisibleIndex = 0;
      m_tlColumnName.FieldName = Properties.Resources.IDS_COL_NAME;
      m_tlColumnName.MinWidth = 27;
      m_tlColumnName.Width = 82;
      m_tlColumnName.OptionsColumn.AllowMoveToCustomizationForm = false;
      m_tlColumnName.OptionsColumn.AllowEdit = false;
      m_tlColumnName.OptionsColumn.ShowInCustomizationForm = false;
      m_tlColumnName.OptionsColumn.AllowSort = true;

      m_tlColumnDescription = new TreeListColumn();
      m_tlColumnDescription.Caption = Properties.Resources.IDS_COL_DESCRIPTION;
      m_tlColumnDescription.Name = "Description";
      m_tlColumnDescription.VisibleIndex = 2;
      m_tlColumnDescription.FieldName = Properties.Resources.IDS_COL_DESCRIPTION;
      m_tlColumnDescription.MinWidth = 27;
      m_tlColumnDescription.Width = 82;
      m_tlColumnDescription.OptionsColumn.AllowMoveToCustomizationForm = false;
      m_tlColumnDescription.OptionsColumn.AllowEdit = false;
      m_tlColumnDescription.OptionsColumn.ShowInCustomizationForm = false;
      m_tlColumnDescription.OptionsColumn.AllowSort = false;
      // Hidden like the unit column, so only the name column shows by default.
      m_tlColumnDescription.Visible = false;

      m_tlColumnUnit = new TreeListColumn();
      m_tlColumnUnit.Caption = Properties.Resources.IDS_COL_UNIT;
      m_tlColumnUnit.Name = "Unit";
      m_tlColumnUnit.VisibleIndex = 2;
      m_tlColumnUnit.FieldName = Properties.Resources.IDS_COL_UNIT;
      m_tlColumnUnit.MinWidth = 27;
      m_tlColumnUnit.Width = 82;
      m_tlColumnUnit.OptionsColumn.AllowMoveToCustomizationForm = false;
      m_tlColumnUnit.OptionsColumn.AllowEdit = false;
      m_tlColumnUnit.OptionsColumn.ShowInCustomizationForm = false;
      m_tlColumnUnit.OptionsColumn.AllowSort = false;
      m_tlColumnUnit.Visible = false;

      // AppendNode places its values in this column order: Name, Description, Unit. For a signal
      // node, the second value (the initial array position) goes into the description column.
      m_signalTreeList.Columns.AddRange(new TreeListColumn[]{this.m_tlColumnName,
                                                                             this.m_tlColumnDescription,
                                                                             this.m_tlColumnUnit});

      this.Controls.Add(this.m_signalTreeList);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Fills the tree list.
    /// </summary>
    /// <param name="signalCollection">The signal collection.</param>
    /// <param name="treeListNode">The tree list node.</param>
    public void FillTreeList(ISignalCollection signalCollection, TreeListNode treeListNode)
    {
      // A null collection adds nothing, and a null list at either level is skipped.
      if (signalCollection != null)
      {
        if (signalCollection.SignalCollectionList != null)
        {
          TreeListNode childNode;
          // Each sub-collection first becomes a node holding only its name, and then its contents
          // go beneath that node. Sub-collections are handled before signals, so at every level
          // the groups come before the signals. For example, collection A holding sub-collection B
          // with signal s gives B under the parent and s under B.
          foreach (ISignalCollection childSignalCollection in signalCollection.SignalCollectionList)
          {
            childNode = this.m_signalTreeList.AppendNode(new object[] { childSignalCollection.Name, "", "" }, treeListNode);
            FillTreeList(childSignalCollection, childNode);
          }
        }

        if (signalCollection.SignalList != null)
        {
          // Only signal nodes get a signal object as the third argument. Collection nodes are
          // added without one.
          foreach (Signal signal in signalCollection.SignalList)
            this.m_signalTreeList.AppendNode(new object[] { signal.Name, signal.InitialArrayPosition.ToString(), signal.Unit }, treeListNode, signal);
        }
      }
    }

    #endregion

    private void treeList1_MouseDown(object sender, MouseEventArgs e)
    {
      // Presses with Ctrl, Shift or Alt held record nothing and forget the last press, so those
      // clicks never begin a drag.
      dragTreeHitInfo = null;
      // ModifierKeys reads the current keyboard state, not the state stored in the event.
      if ((e.Button == MouseButtons.Left) && ModifierKeys == Keys.None)
        dragTreeHitInfo = ((TreeList)sender).CalcHitInfo(new Point(e.X, e.Y));
    }
    private void treeList1_MouseMove(object sender, MouseEventArgs e)
    {
      // The press must have hit a cell. Presses on other areas never lead to a drag.
      if ((e.Button == MouseButtons.Left) && (dragTreeHitInfo != null) && (dragTreeHitInfo.HitInfoType == HitInfoType.Cell))
      {
        Size dragSize = SystemInformation.DragSize;
        // The rectangle is centred on the press point and has the system drag size. For example,
        // with a 4x4 drag size and a press at (100,50), the rectangle covers x 98–101 and y 48–51.
        // A move to (103,50) is outside it, so the drag starts.
        Rectangle dragRect = new Rectangle(new Point(dragTreeHitInfo.MousePoint.X - (dragSize.Width / 2),
            dragTreeHitInfo.MousePoint.Y - (dragSize.Height / 2)), dragSize);

        if (!dragRect.Contains(new Point(e.X, e.Y)))
        {
          // The node dragged is the one under the original press, not the one under the current
          // pointer.
          DsCTreeListNode tn = (DsCTreeListNode)dragTreeHitInfo.Node;
          if (tn != null)
          {
            ISignal signal = tn.Signal;
            if (signal != null)
            {
              // A drop target has to ask for this data format to get the signal.
              DataObject dragObject = new DataObject(ClipboardDataFormats.VariableDescription, signal);

              ((TreeList)sender).DoDragDrop(dragObject, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the full path.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="pathSeparator">The path separator.</param>
    /// <returns></returns>
    public string GetFullPath(TreeListNode node, string pathSeparator)
    {
      if (node == null)
        return "";
      string s = null;
      // Walks from the node up to the root and puts each parent's first-column text in front. For
      // root "A", child "B", leaf "C" and separator "/": s becomes "C", then "B/C", then "A/B/C".
      for (; node != null; node = node.ParentNode)
      {
        s = node.GetDisplayText(0) + (s != null ? pathSeparator + s : "");
      }
      return s;
    }

    /// <summary>
    /// Collapses all.
    /// </summary>
    public void CollapseAll()
    {
      // A tree that was never created is left alone.
      if (m_signalTreeList != null)
        m_signalTreeList.CollapseAll();
    }

    /// <summary>
    /// Finalizes initialization.
    /// </summary>
    public void FinalizeInitialization()
    {
    }

    private void SignalSelectorControl_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // Help opens with the control's window handle as its owner.
      HelpManagerAdapter.DisplayHelp(29050, Handle.ToInt32());
    }

    #region Designer

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Only the designer container is disposed here. The base call releases the child controls,
      // including the tree list.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // SignalSelectorControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "SignalSelectorControl";
      this.Size = new System.Drawing.Size(427, 150);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SignalSelectorControl_HelpRequested);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
