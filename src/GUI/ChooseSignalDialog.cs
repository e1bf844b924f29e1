using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraTreeList.Columns;

using PMI = torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Adapter;


namespace torneTec.ModelDesk.PlotManager.GUI
{
    public partial class ChooseSignalDialog : Form
    {
        #region Private Members

        private List<PMI.ISignal> m_AvailableSignals;

        private List<PMI.ISignal> m_CheckedSignals;  

        private List<PMI.ISignal> m_PreSelectedSignals;

        private DsCTreeList m_SignalTreeList;

        private TreeListColumn m_TLColumnName;

        private TreeListColumn m_TLColumnUnit;

        private TreeListColumn m_TLColumnSave;

        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit m_RepositoryItemCheck;

        private PMI.IMeasurementManager m_MeasurementManager;
        #endregion  // Private Members

        #region Constructor
        public ChooseSignalDialog(List<PMI.ISignal> preSelectedSignals, PMI.IMeasurementManager measurementManager)
        {
            InitializeComponent();

            m_MeasurementManager = measurementManager;

            // GetAllAvailableSignals reads m_MeasurementManager, so that field must be assigned
            // first.
            m_AvailableSignals = GetAllAvailableSignals();
            m_CheckedSignals = new List<PMI.ISignal>();
            m_PreSelectedSignals = preSelectedSignals;

            SetControlProperties();
            
            //Adding grid
            AddTreeList();

            // The tree and its columns must exist before nodes are appended.
            AddTreeNodes();
           
            // The resize handler is hooked last, because it uses m_SignalTreeList, which
            // AddTreeList creates.
            Advise();
           
        }
        #endregion // Constructor

        #region TreeList-related Functions
        private void AddTreeList()
        {
            m_SignalTreeList = new DsCTreeList();
            m_SignalTreeList.TabIndex = 0;
            m_SignalTreeList.OptionsView.AutoWidth = true;
            m_SignalTreeList.BestFitVisibleOnly = true;
            m_SignalTreeList.RowHeight = 20;
            m_SignalTreeList.OptionsBehavior.AutoFocusNewNode = true;
            m_SignalTreeList.OptionsBehavior.AutoMoveRowFocus = true;
            m_SignalTreeList.OptionsBehavior.DragNodes = false;
            m_SignalTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            m_SignalTreeList.OptionsView.ShowIndicator = false;
            m_SignalTreeList.OptionsBehavior.Editable = true;

            m_SignalTreeList.LookAndFeel.UseDefaultLookAndFeel = false;
            m_SignalTreeList.LookAndFeel.UseWindowsXPTheme = true;
            m_SignalTreeList.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

            m_SignalTreeList.AllowDrop = false;

            m_SignalTreeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(m_signalTreeList_CellValueChanged);
            m_SignalTreeList.Location = new System.Drawing.Point(12, 30);
            // Sizing depends on the form's size at this point. From then on it is redone on every
            // SizeChanged.
            MaximizeTreeControl();

            m_RepositoryItemCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            // A null edit value is drawn as unchecked rather than indeterminate.
            m_RepositoryItemCheck.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            m_RepositoryItemCheck.EditValueChanged += new EventHandler(m_repositoryItemCheck_EditValueChanged);

            //The Save Column
            this.m_TLColumnSave = new TreeListColumn();
            this.m_TLColumnSave.Caption = Properties.Resources.IDS_COL_SAVE;
            this.m_TLColumnSave.Name = "Save";
            this.m_TLColumnSave.VisibleIndex = 0;
            // FieldName is the resource string that nodes are indexed by in SetParentNode and the
            // handler. It must match those lookups exactly.
            this.m_TLColumnSave.FieldName = Properties.Resources.IDS_COL_SAVE;
            this.m_TLColumnSave.MinWidth = 80;
            this.m_TLColumnSave.Width = 80;
            this.m_TLColumnSave.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_TLColumnSave.OptionsColumn.AllowEdit = true;
            this.m_TLColumnSave.OptionsColumn.ShowInCustomizationForm = false;
            this.m_TLColumnSave.OptionsColumn.AllowSort = false;
            this.m_TLColumnSave.OptionsColumn.FixedWidth = true;
            // Only the Save column takes edits, through the check editor. The Name and Unit
            // columns are read-only.
            this.m_TLColumnSave.ColumnEdit = this.m_RepositoryItemCheck;

            //The Name Column
            this.m_TLColumnName = new TreeListColumn();
            this.m_TLColumnName.Caption = Properties.Resources.IDS_COL_NAME;
            this.m_TLColumnName.Name = "Name";
            this.m_TLColumnName.VisibleIndex = 1;
            this.m_TLColumnName.FieldName = Properties.Resources.IDS_COL_NAME;
            this.m_TLColumnName.MinWidth = 300;
            this.m_TLColumnName.Width = 580;
            this.m_TLColumnName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_TLColumnName.OptionsColumn.AllowEdit = false;
            this.m_TLColumnName.OptionsColumn.ShowInCustomizationForm = false;
            this.m_TLColumnName.OptionsColumn.AllowSort = false;

            //The Unit Column
            this.m_TLColumnUnit = new TreeListColumn();
            this.m_TLColumnUnit.Caption = Properties.Resources.IDS_COL_UNIT;
            this.m_TLColumnUnit.Name = "Unit";
            this.m_TLColumnUnit.VisibleIndex = 2;
            this.m_TLColumnUnit.FieldName = Properties.Resources.IDS_COL_UNIT;
            this.m_TLColumnUnit.MinWidth = 50;
            this.m_TLColumnUnit.Width = 50;
            this.m_TLColumnUnit.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.m_TLColumnUnit.OptionsColumn.AllowEdit = false;
            this.m_TLColumnUnit.OptionsColumn.ShowInCustomizationForm = false;
            this.m_TLColumnUnit.OptionsColumn.AllowSort = false;
            this.m_TLColumnUnit.OptionsColumn.FixedWidth = true;        

            //Addind Columns to TreeList
            this.m_SignalTreeList.Columns.AddRange(new TreeListColumn[] { this.m_TLColumnSave, this.m_TLColumnName, this.m_TLColumnUnit});

            //Adding treelist to Form
            this.Controls.Add(this.m_SignalTreeList);
            
        }

        private void AddTreeNodes()
        {            
            List<PMI.IMeasurement> measurementList = m_MeasurementManager.MeasurementDocuments;
            if (measurementList == null) return;
            
            DsCTreeListNode measurementNode, signalNode;            
           
            //For each Plot
            foreach (PMI.IMeasurement measurement in measurementList)
            {
                measurementNode = null;
                signalNode = null;
                //For each Signal
                foreach (Measurements.Signal signal in m_AvailableSignals)
                {
                    if (signal.MeasurementID == measurement.MeasurementID)
                    {
                        //Creating Parent node
                        if (measurementNode == null)
                        {                                                    
                            // A measurement node is created only when the first matching signal is
                            // found. A measurement with no signals therefore gets no row in the
                            // tree.
                            measurementNode = (DsCTreeListNode) m_SignalTreeList.AppendNode(
                                            new object[] { false, measurement.Name, "" }, null, null);
                        }

                        // The preselected list may be null, and then every signal starts
                        // unchecked. A preselected signal is recorded in m_CheckedSignals here, so
                        // CheckedSignals is correct even if the user never touches the tree.
                        if (m_PreSelectedSignals != null && m_PreSelectedSignals.Contains(signal))
                        {                            
                            signalNode = (DsCTreeListNode)m_SignalTreeList.AppendNode(
                                            new object[] {true, signal.FullPath, signal.Unit}, measurementNode, signal);
                            m_CheckedSignals.Add(signal);
                            // SetParentNode has to run after the node is appended. It counts the
                            // measurement's children as they stand at that moment. Each later
                            // child, checked or not, recomputes the parent's state, so the last
                            // call decides the final value.
                            SetParentNode(signalNode);
                        }
                        else
                        {                            
                            signalNode = (DsCTreeListNode)m_SignalTreeList.AppendNode(
                                            new object[] { false, signal.FullPath, signal.Unit }, measurementNode, signal);
                            SetParentNode(signalNode);
                        }
                    }
                }
            }
        }
        #endregion // TreeList-related Functions

        #region Control Settings
        private void SetControlProperties()
        {
            this.Text = Properties.Resources.IDS_TITLE_CHOOSE_SIGNALS;
            lblSpecifySignals.Text = Properties.Resources.IDS_LBL_SPECIFY_SIGNALS_TO_SAVE;
            this.Icon = null;

            okButton.Text = torneTec.ModelDesk.PlotManager.Properties.Resources.IDS_BTN_OK;
            okButton.Click += new EventHandler(okButton_Click);
            cancelButton.Text = torneTec.ModelDesk.PlotManager.Properties.Resources.IDS_BTN_CANCEL;
            cancelButton.Click += new EventHandler(cancelButton_Click);
            helpButton.Text = torneTec.ModelDesk.PlotManager.Properties.Resources.IDS_BTN_HELP;
            helpButton.Click += new EventHandler(helpButton_Click); 
        }
        #endregion // Control Settings

        #region Parent Node actions
        
        /// <summary>
        /// Sets the check state of the Parent Node based on its checked children nodes
        /// </summary>
        /// <param name="treeListNode">child node whose Parent node is updated</param>
        private void SetParentNode(DsCTreeListNode treeListNode)
        {
            int count  = 0 ;
            foreach (DsCTreeListNode node in treeListNode.ParentNode.Nodes)
            {                
                // Reads every child's Save cell as a bool. This relies on a signal node's Save
                // value only ever being true or false. It is never the -1 that a measurement node
                // can hold.
                if ((bool)node[Properties.Resources.IDS_COL_SAVE])
                {
                    count++;
                }
            }
            // All children checked gives true, some gives -1 and none gives false. For example, 2
            // of 3 checked gives -1. The column's check editor draws -1 as the indeterminate
            // state.
            if (count == treeListNode.ParentNode.Nodes.Count)
            {
                treeListNode.ParentNode[Properties.Resources.IDS_COL_SAVE] = true;
            }
            else if (count > 0 && count < treeListNode.ParentNode.Nodes.Count)
            {
                // The -1 marks a partial selection, so the measurement box shows that only some of
                // its signals are checked.
                treeListNode.ParentNode[Properties.Resources.IDS_COL_SAVE] = -1;
            }
            else
            {
                treeListNode.ParentNode[Properties.Resources.IDS_COL_SAVE] = false;
            }
        }
        #endregion // Parent Node actions

        #region List functions

        /// <summary>
        /// Returns the List of all signals of the measurement documents
        /// </summary>
        /// <returns>List of Signal objects</returns>
        private List<PMI.ISignal> GetAllAvailableSignals()
        {
            List<PMI.ISignal> signals = new List<PMI.ISignal>();

            List<PMI.IMeasurement> plottings = m_MeasurementManager.MeasurementDocuments;           
            // Returns null, not an empty list, when there are no measurement documents.
            // AddTreeNodes returns early in that case, before it iterates the list.
            if (plottings == null) return null;

            foreach (PMI.IMeasurement plotting in plottings)
            {
                // Collects only each measurement's YAxisSignals. The tree lists exactly these,
                // grouped by MeasurementID.
                signals.AddRange(plotting.YAxisSignals);
            }

            return signals;
        }   

        /// <summary>
        /// Sees whether the current signal list contains the given signal
        /// </summary>
        /// <param name="signalList">The IList used to look for the signal</param>
        /// <param name="signal">The ISignal to be found</param>
        /// <returns>true if the signal is contained in the list</returns>
        private bool SignalListContains(IList<PMI.ISignal> signalList, PMI.ISignal signal)
        {
            // Returns false for an empty list. Otherwise it stops at the first match under
            // SignalEqualityComparer.
            bool isContained = false;
            Utils.SignalEqualityComparer SignalComparer = new Utils.SignalEqualityComparer();

            foreach (PMI.ISignal availsignal in signalList)
            {
                isContained = SignalComparer.Equals(availsignal, signal);
                if (isContained)
                    break;
            }
            return isContained;
        }

        #endregion // List functions

        #region Event Handling
        /// <summary>
        /// okButton Click event which closes the form by setting the dialog result to OK
        /// </summary>
        /// <param name="sender">sending object</param>
        /// <param name="e">EventArgs of the event</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// cancelButton Click event which closes the form without any action
        /// </summary>
        /// <param name="sender">sending object</param>
        /// <param name="e">EventArgs of the event</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            // Cancel disposes the form rather than closing it. CheckedSignals still returns the
            // list object, but the caller should read it only after OK.
            this.Dispose();
        }

        /// <summary>
        /// helpButton Click event which displays the Help for this Form
        /// </summary>
        /// <param name="sender">sending object</param>
        /// <param name="e">EventArgs of the event</param>
        private void helpButton_Click(object sender, EventArgs e)
        {
            // The help topic number is passed with the form's window handle, and both the button
            // and F1 show the same topic.
            HelpManagerAdapter.DisplayHelp(29071, this.Handle.ToInt32());
        }

        /// <summary>
        /// Handles the help request event which invokes when user clicks on help button (?).
        /// </summary>
        /// <param name="hlpevent">help event arguments</param>
        private void ChooseSignalDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpManagerAdapter.DisplayHelp(29071, this.Handle.ToInt32());
        }

        /// <summary>
        /// Event for one click, saving the currently edited/selected node
        /// </summary>
        private void m_repositoryItemCheck_EditValueChanged(object sender, EventArgs e)
        {
            // PostEditor and EndCurrentEdit commit the toggle as soon as the box is clicked.
            // CellValueChanged therefore fires at once, without waiting for focus to leave the
            // cell.
            m_SignalTreeList.PostEditor();
            m_SignalTreeList.EndCurrentEdit();
        }

        
        /// <summary>
        /// Event generated as a result of value change of the Save column
        /// </summary>
        /// <param name="sender">sending object or control</param>
        /// <param name="e">EventArgs of the event type CellValueChanged</param>
        private void m_signalTreeList_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            if (e.Node != null)
            {
                DsCTreeListNode currentNode = (DsCTreeListNode)e.Node;

                // Only a check or an uncheck is acted on. The -1 that SetParentNode writes into a
                // measurement node marks a partial selection and is no choice of the user.
                if (currentNode != null && e.Value is bool)
                {
                    //if checked
                    if ((bool)e.Value)
                    {
                        //if Child
                        if (currentNode.ParentNode != null)
                        {
                            // Membership is tested with SignalEqualityComparer, so a signal is
                            // never added twice.
                            if (!this.SignalListContains(m_CheckedSignals, currentNode.Signal))
                            {
                                m_CheckedSignals.Add(currentNode.Signal);                         
                            }
                            SetParentNode(currentNode);                            
                        }
                        else //if Parent
                        {
                            foreach (DsCTreeListNode node in currentNode.Nodes)
                            {
                                // Writing the child cell here raises CellValueChanged again for
                                // that child. The handler then adds it and recomputes this parent.
                                node[Properties.Resources.IDS_COL_SAVE] = true;
                                if (node.Signal != null && !this.SignalListContains(m_CheckedSignals, node.Signal))
                                {
                                    m_CheckedSignals.Add(node.Signal);
                                }
                            }                          
                        }                                       
                    }
                    else// if uncheked
                    {
                        if (currentNode.ParentNode != null)
                        {
                            if (this.SignalListContains(m_CheckedSignals, currentNode.Signal))
                            {
                                // Remove uses the list's default equality. It is not the comparer
                                // used by the Contains check above.
                                m_CheckedSignals.Remove(currentNode.Signal);                                                 
                            }
                            SetParentNode(currentNode);                            
                        }
                        else
                        {                            
                            foreach (DsCTreeListNode node in currentNode.Nodes)
                            {
                                // As in the checked branch, each child write re-enters this
                                // handler for the child node.
                                node[Properties.Resources.IDS_COL_SAVE] = false;
                                if (node.Signal != null && this.SignalListContains(m_CheckedSignals, node.Signal))
                                {
                                    m_CheckedSignals.Remove(node.Signal);
                                }
                            }                            
                        }
                    }   // if unchecked
                } // if not null
            }     
        }              
        #endregion // Event Handling

        #region Size Changed Function

        private void Advise()
        {
            SizeChanged += new EventHandler(Form_SizeChanged);
        }

        /// <summary>
        /// Maximize TreeControl based on width and Height of the Form
        /// </summary>
        private void MaximizeTreeControl()
        {
            System.Drawing.Size maximizedSize = this.Size;
            // Leaves a 32-pixel width margin and a 110-pixel height margin for the label and
            // buttons. For example, a form of 759×305 gives a tree of 727×195.
            m_SignalTreeList.Size = new Size(maximizedSize.Width - 32, maximizedSize.Height - 110);
        }
        /// <summary>
        /// Event Handling the Size Changed of the Dialog, to ensure the size of tree view always,
        /// fits view port
        /// </summary>
        /// <param name="sender">sending object</param>
        /// <param name="e">EventArgs of the event</param>
        private void Form_SizeChanged(object sender, EventArgs e)
        {
            MaximizeTreeControl();
        }

        #endregion // Size Changed Function

        #region Properties

        /// <summary>
        /// Signals checked by the user to be saved
        /// </summary>
        public List<PMI.ISignal> CheckedSignals
        {
            // This is the live list that the handlers edit, not a copy.
            get { return m_CheckedSignals; }
        }
       #endregion // Properties
    }
}
