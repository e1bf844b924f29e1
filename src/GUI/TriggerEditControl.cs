/*
 * Edits the start and stop trigger rules of the active trigger manager on two tab pages that share
 * the same layout. UpdateEditControl copies the active rule's first condition into the controls
 * while ignoreUpdateEvents is set. After that, the control event handlers write user edits
 * straight back into that condition: the enable box, radio buttons and edge combo go through
 * UpdateData, and the number boxes and signal box go through the TextChanged handlers. A signal
 * arrives when one variable description is dropped onto a read-only signal box, whose full path
 * and base trace path are stored in fields that the TextChanged handler then resolves into a
 * signal. The TriggerManager and MeasurementManager setters must be called before rule data can be
 * shown or stored.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using torneTec.Visualization.Layouter;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.Common.FrameComponent;
using Resources = torneTec.ModelDesk.PlotManager.Properties.Resources;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public partial class TriggerEditControl : UserControl, IToolWindow
    {
        /// <summary>
        /// Looks up measurements by ID, both for the dropped data and for the signal of a loaded
        /// condition, and resolves signals from a base trace path plus full path. It stays null
        /// until the MeasurementManager setter receives a non-null value.
        /// </summary>
        private IMeasurementManager measurementManager;
        /// <summary>
        /// Source of the active start and stop rules. Every read goes through ?. so a null manager
        /// counts as "no rule", which resets the tab.
        /// </summary>
        private ITriggerManager triggerManager;
        /// <summary>
        /// Used only to report a drop that carried no variable description.
        /// </summary>
        private IMessageWrapperExt messageWrapper;
        /// <summary>
        /// Only UpdateData checks this flag. The TextChanged handlers ignore it, so text that is
        /// set while it is true still reaches the condition.
        /// </summary>
        private bool ignoreUpdateEvents; //Is set, if changes (shift of TriggerType) should be ignored for updating GUI.
        /// <summary>
        /// Tracked by KeyDown and KeyUp on the tab control so that a Tab key press can decide
        /// whether to move focus backward or forward.
        /// </summary>
        private bool shiftKeyPressed;
        /// <summary>
        /// Signal path of the start condition. It is set from the loaded condition or from a drop,
        /// and it is read when the start signal box text changes, to look the signal up again.
        /// </summary>
        private string startSignalFullPath = string.Empty;
        /// <summary>
        /// Base trace path of the measurement that owns the start signal. It stays empty when the
        /// measurement ID is unknown.
        /// </summary>
        private string startSignalRTP = string.Empty;
        /// <summary>
        /// Stop-tab counterpart of startSignalFullPath, with the same writers and reader.
        /// </summary>
        private string stopSignalFullPath = string.Empty;
        private string stopSignalRTP = string.Empty;
        
        public TriggerEditControl(IMessageWrapperExt messageWrapper)
        {
            // InitializeComponent must run first, because InitializeForm configures the controls
            // it creates. The managers are not known yet at this point and are supplied later
            // through the property setters.
            InitializeComponent();
            this.messageWrapper = messageWrapper;

            InitializeForm();
        }

        #region public members

        /// <summary>
        /// This property is set when a new PlotManager is created. With this member updates in the UI are identified.
        /// </summary>
        public ITriggerManager TriggerManager
        {
            // A null value is ignored, so once a manager is set it cannot be cleared here. Only
            // Dispose resets it.
            set
            {
                if (value != null)
                {
                    triggerManager = value;
                }
            }
        }

        /// <summary>
        /// This property is set when a new PlotManager is created. With this member UI updates are forwarded to the backend.
        /// </summary>
        public IMeasurementManager MeasurementManager
        {
            // As with TriggerManager, a null value leaves the previous manager in place.
            set
            {
                if (value != null)
                {
                    measurementManager = value;
                }
            }
        }

        /// <summary>
        /// This method is used update the edit control after the open-event, the creation of a PlotPart or a change of the selected TAB.
        /// </summary>
        /// <param name="triggerType">TriggerType (defines the start- or end-rule)</param>
        public void UpdateEditControl(TriggerType triggerType)
        {
            // The assignments below raise CheckedChanged and SelectedIndexChanged, which call
            // UpdateData. This flag makes UpdateData return early, so a half-updated set of
            // controls is not written back into the rule.
            ignoreUpdateEvents = true;

            switch (triggerType)
            {
                #region start-rule query
                case TriggerType.START_TRIGGER:
                   
                    // A missing trigger manager gives null here and takes the reset branch.
                    ITriggerRule activeStartTriggerRule = triggerManager?.ActiveStartTriggerRule;

                    // A rule that exists but is not open is shown the same way as no rule: all
                    // fields cleared and locked.
                    if (activeStartTriggerRule == null || !activeStartTriggerRule.IsOpen)
                    {
                        startSignalFullPath = string.Empty;
                        startSignalRTP = string.Empty;

                        cbEnableStartCondition.Checked = false;
                        txtStartDelay.Text = string.Empty;
                        txtStartSignalName.Text = string.Empty;
                        txtStartSignalValue.Text = string.Empty;
                        txtStartTimeLimit.Text = string.Empty;
                        rbtnStartTimeLimit.Checked = true;
                        rbtnStartTrigger.Checked = false;
                        // Index 1 is the positive edge because GetAvailableTriggerTerms lists the
                        // negative edge first and the positive edge second.
                        cmbStartTriggerTerm.SelectedIndex = 1; //Positive edge default
                        // This call comes after the assignments above on purpose. Their change
                        // events run UpdateControlEnableStates, which enables the Enable box, and
                        // this final call disables every control on the tab again.
                        EnableControls(false, false, triggerType);
                    }
                    else
                    {
                        // Only the first condition of a rule is shown or edited, so an open rule
                        // must have at least one condition.
                        var condition = activeStartTriggerRule.TriggerConditions[0];

                        // The path fields are filled before the signal text is set below, because
                        // setting that text raises the handler that resolves the signal from these
                        // fields.
                        startSignalFullPath = condition.TriggerSignal.FullPath;
                        startSignalRTP = string.Empty;
                        // This requires the MeasurementManager setter to have been called before
                        // an open rule is displayed.
                        var measurement = measurementManager.GetMeasurementByID(condition.TriggerSignal.MeasurementID);
                        // An unknown measurement ID leaves the name and startSignalRTP empty; the
                        // signal text then shows only the full path.
                        String measurementName = string.Empty;
                        if (measurement != null)
                        {
                            startSignalRTP = measurement.BaseTracePath;
                            measurementName = measurement.Name;
                        }

                        // Setting this runs SetStartTriggerOptions. Its UpdateData part is skipped
                        // while ignoreUpdateEvents is set, but the enable states are recomputed.
                        cbEnableStartCondition.Checked = (activeStartTriggerRule.IsTriggerEnabled == EnableTriggerState.ON ? true : false);
                        // These assignments raise TextChanged, whose handlers do not check
                        // ignoreUpdateEvents, so each parsed value is written back into the same
                        // condition. The numbers are written with the point that the boxes read.
                        txtStartDelay.Text = condition.DelayValue.ToString(CultureInfo.InvariantCulture);
                        txtStartSignalName.Text = CreateTriggerSignalText(measurementName, startSignalFullPath);
                        txtStartSignalValue.Text = condition.SignalValue.ToString(CultureInfo.InvariantCulture);
                        txtStartTimeLimit.Text = condition.TimeLimit.ToString(CultureInfo.InvariantCulture);

                        // Both radio buttons are set explicitly from the condition type rather
                        // than relying on one unchecking the other.
                        rbtnStartTimeLimit.Checked = condition.ConditionType == ConditionType.TimeLimit ? true : false;
                        rbtnStartTrigger.Checked = (condition.ConditionType == ConditionType.StartCondition ? true : false);
                        // Maps the operand to the combo position: NEGATIVE gives index 0 and any
                        // other operand gives index 1, matching the item order of
                        // GetAvailableTriggerTerms.
                        cmbStartTriggerTerm.SelectedIndex = (condition.TriggerOperandItem.TriggerTerm == TriggerOperand.NEGATIVE) ? 0 : 1;
                        // Adds a trailing star to the tab caption when the rule reports unsaved
                        // changes, and removes it otherwise.
                        UpdateDirtyFlag(triggerType, activeStartTriggerRule.IsTriggerRuleDirty);
                        // Recomputes the enable states even when no checked value changed, because
                        // the change events above fire only on real changes.
                        UpdateControlEnableStates(triggerType);
                    }

                    break;
                #endregion

                #region query of stop-rule
                case TriggerType.STOP_TRIGGER:
                    //The active trigger-rule is queried..
                    ITriggerRule activeStopTriggerRule = triggerManager?.ActiveStopTriggerRule;

                    // Mirrors the start branch, using the stop fields and stop controls.
                    if (activeStopTriggerRule == null || !activeStopTriggerRule.IsOpen)
                    {
                        stopSignalFullPath = string.Empty;
                        stopSignalRTP = string.Empty;

                        cbEnableStopCondition.Checked = false;
                        txtStopDelay.Text = string.Empty;
                        txtStopSignalName.Text = string.Empty;
                        txtStopSignalValue.Text = string.Empty;
                        txtStopTimeLimit.Text = string.Empty;
                        rbtnStopTimeLimit.Checked = true;
                        rbtnStopTrigger.Checked = false;
                        // Unlike the start tab, the stop default is index 0, the negative edge.
                        cmbStopTriggerTerm.SelectedIndex = 0;
                        EnableControls(false, false, triggerType);
                    }
                    else
                    {
                        // As on the start tab, only the first condition is used.
                        var condition = activeStopTriggerRule.TriggerConditions[0];
                        
                        stopSignalFullPath = condition.TriggerSignal.FullPath;
                        stopSignalRTP = string.Empty;
                        var measurement = measurementManager.GetMeasurementByID(condition.TriggerSignal.MeasurementID);
                        String measurementName = string.Empty;
                        if(measurement != null)
                        {
                            stopSignalRTP = measurement.BaseTracePath;
                            measurementName = measurement.Name;
                        }

                        cbEnableStopCondition.Checked = (activeStopTriggerRule.IsTriggerEnabled == EnableTriggerState.ON ? true : false);
                        // Each of these text assignments runs TextChangedEventForStopTab, which
                        // parses the number back into the same condition.
                        txtStopDelay.Text = condition.DelayValue.ToString(CultureInfo.InvariantCulture);
                        txtStopSignalName.Text = CreateTriggerSignalText(measurementName, stopSignalFullPath);
                        txtStopSignalValue.Text = condition.SignalValue.ToString(CultureInfo.InvariantCulture);
                        txtStopTimeLimit.Text = condition.TimeLimit.ToString(CultureInfo.InvariantCulture);
                        
                        rbtnStopTimeLimit.Checked = condition.ConditionType == ConditionType.TimeLimit ? true : false;
                        rbtnStopTrigger.Checked = (condition.ConditionType == ConditionType.StartCondition ? true : false);
                        cmbStopTriggerTerm.SelectedIndex = (condition.TriggerOperandItem.TriggerTerm == TriggerOperand.NEGATIVE) ? 0 : 1;
                        UpdateDirtyFlag(triggerType, activeStopTriggerRule.IsTriggerRuleDirty);
                        UpdateControlEnableStates(triggerType);
                    }

                    break;
                    #endregion
            }

            // Event handlers that run after this point write to the rule again.
            ignoreUpdateEvents = false;
        }

       #endregion

        #region private members

        /// <summary>
        /// Runs once from the constructor. It replaces the designer placeholder texts and wires
        /// every handler only after the defaults are set, so the initial settings do not trigger
        /// any handlers.
        /// </summary>
        private void InitializeForm()
        {
            AutoScroll = true;
            tbStartTriggerRule.AutoScroll = true;
            tbStopTriggerRule.AutoScroll = true;

            #region set the dropdown style of the combboxes
            // DropDownList limits the combos to their items, so SelectedIndex always refers to one
            // of the added trigger terms or is -1.
            cmbStartTriggerTerm.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbStopTriggerTerm.DropDownStyle = ComboBoxStyle.DropDownList;
            #endregion

            #region set the default (radio) buttons
            // Time limit is the starting mode on both tabs. This happens before CheckedChanged is
            // attached, so SetStartTriggerOptions and SetStopTriggerOptions do not run yet.
            rbtnStartTimeLimit.Checked = true;
            rbtnStopTimeLimit.Checked = true;
            #endregion

            #region initialize  allow drops
            // The signal boxes are read-only, so a drop is the only user path that sets their
            // text.
            txtStartSignalName.AllowDrop = true;
            txtStopSignalName.AllowDrop = true;
            #endregion

            #region Initialize some strings
            // Resource strings overwrite the designer texts, such as the "tabPage1" placeholder on
            // the start tab.
            grbStartCondition.Text = Resources.IDS_GRB_START_CONDITION;
            cbEnableStartCondition.Text = Resources.IDS_CB_ENABLE_START_TRIGGER;
            rbtnStartTimeLimit.Text = Resources.IDS_RB_START_TIME_LIMIT;
            rbtnStartTrigger.Text = Resources.IDS_RB_START_TRIGGER;
            lblStartDelay.Text = Resources.IDS_LBL_START_DELAY;
            lblStartTimeLimit.Text = Resources.IDS_LBL_START_TIME_LIMIT;
            tbStartTriggerRule.Text = Resources.IDS_TAB_START_TRIGGER_RULE;

            grbStopCondition.Text = Resources.IDS_GRB_STOP_CONDITION;
            cbEnableStopCondition.Text = Resources.IDS_CB_ENABLE_STOP_TRIGGER;
            rbtnStopTimeLimit.Text = Resources.IDS_RB_STOP_TIME_LIMIT;
            rbtnStopTrigger.Text = Resources.IDS_RB_STOP_TRIGGER;
            lblStopDelay.Text = Resources.IDS_LBL_STOP_DELAY;
            lblStopTimeLimit.Text = Resources.IDS_LBL_STOP_TIME_LIMIT;
            tbStopTriggerRule.Text = Resources.IDS_TAB_STOP_TRIGGER_RULE;
            #endregion

            // Fills both combos and selects the default edges before SelectedIndexChanged is
            // attached.
            AddTriggerTermItems();

            //"outsource" the disable of controls into a function, to avoid redundant code
            EnableControls(false, false, TriggerType.START_TRIGGER);
            EnableControls(false, false, TriggerType.STOP_TRIGGER);

            #region event attachments for start-tab
            // TextChanged on the signal box is what turns a dropped path into a condition signal.
            txtStartSignalName.TextChanged += new EventHandler(TextChangedEventForStartTab);
            txtStartDelay.TextChanged += new EventHandler(TextChangedEventForStartTab);
            txtStartSignalValue.TextChanged += new EventHandler(TextChangedEventForStartTab);
            txtStartTimeLimit.TextChanged += new EventHandler(TextChangedEventForStartTab);
            txtStartSignalName.DragEnter += new DragEventHandler(DragEnterEventHandler);
            txtStartSignalName.DragDrop += new DragEventHandler(DropEventHandler);
            // Only the time-limit radio button is subscribed. The two buttons share a group box,
            // so switching to the trigger button also unchecks this one and raises the same event.
            rbtnStartTimeLimit.CheckedChanged += new EventHandler(SetStartTriggerOptions);
            cbEnableStartCondition.CheckedChanged += new EventHandler(SetStartTriggerOptions);
            cmbStartTriggerTerm.SelectedIndexChanged += new EventHandler(SetStartTriggerOptions);
            #endregion

            #region event attachments for stop-tab
            txtStopDelay.TextChanged += new EventHandler(TextChangedEventForStopTab);
            txtStopSignalValue.TextChanged += new EventHandler(TextChangedEventForStopTab);
            txtStopSignalName.TextChanged += new EventHandler(TextChangedEventForStopTab);
            txtStopTimeLimit.TextChanged += new EventHandler(TextChangedEventForStopTab);
            txtStopSignalName.DragEnter += new DragEventHandler(DragEnterEventHandler);
            txtStopSignalName.DragDrop += new DragEventHandler(DropEventHandler);
            rbtnStopTimeLimit.CheckedChanged += new EventHandler(SetStopTriggerOptions);
            cbEnableStopCondition.CheckedChanged += new EventHandler(SetStopTriggerOptions);
            cmbStopTriggerTerm.SelectedIndexChanged += new EventHandler(SetStopTriggerOptions);
            #endregion           

            // The tab control gets only the DragEnter check. Drops are handled by the two signal
            // boxes.
            tcTrigger.AllowDrop = true;
            tcTrigger.DragEnter += new DragEventHandler(DragEnterEventHandler);
        }

        /// <summary>
        /// Both combos get the same items in the same order, and the item objects are shared
        /// between the two combos. With the list [negative, positive], the stop combo selects index
        /// 0 and the start combo selects index 1, because Items.Count - 1 is the index of the item
        /// just added.
        /// </summary>
        private void AddTriggerTermItems()
        {
            cmbStartTriggerTerm.Items.Clear();
            cmbStopTriggerTerm.Items.Clear();

            foreach(var term in GetAvailableTriggerTerms())
            {
                cmbStartTriggerTerm.Items.Add(term);
                cmbStopTriggerTerm.Items.Add(term);

                if (term.TriggerTerm == TriggerOperand.NEGATIVE)
                {
                    cmbStopTriggerTerm.SelectedIndex = cmbStopTriggerTerm.Items.Count - 1;
                }
                else if (term.TriggerTerm == TriggerOperand.POSITIVE)
                {
                    cmbStartTriggerTerm.SelectedIndex = cmbStartTriggerTerm.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// This function is used to en-/disable the UI controls at once.
        /// </summary>
        /// <param name="enableEnableCheckbox">CheckBox state for .Enabled</param>
        /// <param name="enableEmbedded">State of all other controls</param>
        /// <param name="triggerType">TriggerType (Start/StopRule)</param>
        private void EnableControls(Boolean enableEnableCheckbox, Boolean enableEmbedded, TriggerType triggerType)
        {
            // The first flag controls only the Enable check box; the second flag controls all
            // other inputs on the tab. Any value that is not STOP_TRIGGER changes the start tab.
            if (triggerType == TriggerType.STOP_TRIGGER)
            {
                cbEnableStopCondition.Enabled = enableEnableCheckbox;

                txtStopSignalName.Enabled = enableEmbedded;
                txtStopTimeLimit.Enabled = enableEmbedded;
                txtStopSignalValue.Enabled = enableEmbedded;
                txtStopDelay.Enabled = enableEmbedded;
                cmbStopTriggerTerm.Enabled = enableEmbedded;
                rbtnStopTimeLimit.Enabled = enableEmbedded;
                rbtnStopTrigger.Enabled = enableEmbedded;
            }
            else
            {
                cbEnableStartCondition.Enabled = enableEnableCheckbox;

                txtStartSignalName.Enabled = enableEmbedded;
                txtStartTimeLimit.Enabled = enableEmbedded;
                txtStartSignalValue.Enabled = enableEmbedded;
                txtStartDelay.Enabled = enableEmbedded;
                cmbStartTriggerTerm.Enabled = enableEmbedded;
                rbtnStartTimeLimit.Enabled = enableEmbedded;
                rbtnStartTrigger.Enabled = enableEmbedded;
            }
        }

        /// <summary>
        /// This function is used to update the state of the entire UI controls.
        /// </summary>
        /// <param name="triggerType">TriggerType (Start/StopRule)</param>
        private void UpdateControlEnableStates(TriggerType triggerType)
        {
            // Derives enable states from the current controls. Enabled with time limit leaves the
            // Enable box, both radio buttons and the time limit box on. Enabled with trigger turns
            // on everything except the time limit box. Disabled leaves only the Enable box on.
            switch (triggerType)
            {
                case TriggerType.START_TRIGGER:
                    if (cbEnableStartCondition.Checked)
                    {
                        // EnableControls(true, false) also disables both radio buttons, so they
                        // are switched back on after the if/else below.
                        if (rbtnStartTimeLimit.Checked)
                        {
                            EnableControls(true, false, triggerType);
                            txtStartTimeLimit.Enabled = true;
                        }
                        else
                        {
                            EnableControls(true, true, triggerType);
                            txtStartTimeLimit.Enabled = false;
                        }
                        // This step is needed in both enabled modes; without it, neither mode
                        // could be left.
                        rbtnStartTimeLimit.Enabled = true;
                        rbtnStartTrigger.Enabled = true;
                    }
                    else
                    {
                        // When unchecked, the condition inputs stay off but the Enable box stays
                        // on, so the rule can be switched back on.
                        EnableControls(true, false, triggerType);
                    }

                    break;

                case TriggerType.STOP_TRIGGER:
                    if (cbEnableStopCondition.Checked)
                    {
                        if (rbtnStopTimeLimit.Checked)
                        {
                            EnableControls(true, false, triggerType);
                            txtStopTimeLimit.Enabled = true;
                        }
                        else
                        {
                            EnableControls(true, true, triggerType);
                            txtStopTimeLimit.Enabled = false;
                        }
                        rbtnStopTimeLimit.Enabled = true;
                        rbtnStopTrigger.Enabled = true;
                    }
                    else
                    {
                        EnableControls(true, false, triggerType);
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// This function is used to forward UI updates to the model
        /// </summary>
        /// <param name="triggerType">TriggerType (Start/StopRule)</param>
        private void UpdateData(TriggerType triggerType)
        {
            // Returns at once while UpdateEditControl is filling the controls.
            if (!ignoreUpdateEvents)
            {
                switch (triggerType)
                {
                    #region update of start tab
                    case TriggerType.START_TRIGGER:
                        var startRule = triggerManager?.ActiveStartTriggerRule;

                        if (startRule != null)
                        {
                            // The stored values are changed on the first condition of the rule
                            // itself; no copy is written back.
                            var condition = startRule.TriggerConditions[0];
                          
                            // Only the enable state, the condition type and the edge are written
                            // here. The number and signal boxes reach the condition through their
                            // TextChanged handlers.
                            if (cbEnableStartCondition.Checked == true)
                            {
                                startRule.IsTriggerEnabled = EnableTriggerState.ON;

                                if (rbtnStartTimeLimit.Checked)
                                {
                                    condition.ConditionType = ConditionType.TimeLimit;
                                }
                                else
                                {
                                    condition.ConditionType = ConditionType.StartCondition;
                                    // The combo index is used as an index into a freshly built
                                    // term list, which has the same order as the combo items. For
                                    // example, index 1 stores a new positive-edge item.
                                    if (GetAvailableTriggerTerms().Count > cmbStartTriggerTerm.SelectedIndex)
                                    {
                                        condition.TriggerOperandItem = GetAvailableTriggerTerms()[cmbStartTriggerTerm.SelectedIndex];
                                    }
                                }
                            }
                            else
                            {
                                // Turning the rule off leaves the condition type and edge as they
                                // were.
                                startRule.IsTriggerEnabled = EnableTriggerState.OFF;
                            }
                        }
                        break;
                    #endregion

                    #region update of stop tab
                    case TriggerType.STOP_TRIGGER:
                        //Query the active stop-rule..
                        var stopRule = triggerManager?.ActiveStopTriggerRule;

                        if (stopRule != null)
                        {
                            var condition = stopRule.TriggerConditions[0];
                          
                            if (cbEnableStopCondition.Checked == true)
                            {
                                stopRule.IsTriggerEnabled = EnableTriggerState.ON;

                                if (rbtnStopTimeLimit.Checked)
                                {
                                    condition.ConditionType = ConditionType.TimeLimit;
                                }
                                else
                                {
                                    condition.ConditionType = ConditionType.StartCondition;

                                    if (GetAvailableTriggerTerms().Count > cmbStopTriggerTerm.SelectedIndex)
                                    {
                                        condition.TriggerOperandItem = GetAvailableTriggerTerms()[cmbStopTriggerTerm.SelectedIndex];
                                    }
                                }
                            }
                            else
                            {
                                stopRule.IsTriggerEnabled = EnableTriggerState.OFF;
                            }
                        }

                        break;
                    #endregion
                }
            }
        }

        /// <summary>
        /// This function is used to create a list of available TriggerTerms
        /// </summary>
        /// <returns>List of available TriggerTerms (ITriggerOperandItem)</returns>
        private List<ITriggerOperandItem> GetAvailableTriggerTerms()
        {
            // A new list is built on each call. Its order, negative edge first, defines both the
            // combo indices and the 0/1 mapping in UpdateEditControl.
            return new List<ITriggerOperandItem>()
            {
                new TriggerOperandItem(TriggerOperand.NEGATIVE, Resources.IDS_TRIGGER_OPERAND_ITEM_NEG_EDGE),
                new TriggerOperandItem(TriggerOperand.POSITIVE, Resources.IDS_TRIGGER_OPERAND_ITEM_POS_EDGE)
            };
        }

        /// <summary>
        /// This function is used to set the dirty flag of the TabPage
        /// </summary>
        /// <param name="triggerType">TriggerType (Start/StopRule)</param>
        /// <param name="isDirty">TriggerRules dirty flag</param>
        public void UpdateDirtyFlag(TriggerType triggerType, Boolean isDirty)
        {
            switch (triggerType)
            {
                case TriggerType.START_TRIGGER:
                    // The enum value is cast to a page index, so START_TRIGGER and STOP_TRIGGER
                    // must equal the positions of the start and stop pages in tcTrigger. TrimEnd
                    // removes every trailing star first, so repeated calls never stack stars:
                    // "Start*" becomes "Start", then "Start*" again if the rule is dirty.
                    tcTrigger.TabPages[(int)TriggerType.START_TRIGGER].Text = tcTrigger.TabPages[(int)TriggerType.START_TRIGGER].Text.TrimEnd('*');
                    if (isDirty)
                        tcTrigger.TabPages[(int)TriggerType.START_TRIGGER].Text += "*";
                    break;

                case TriggerType.STOP_TRIGGER:
                    tcTrigger.TabPages[(int)TriggerType.STOP_TRIGGER].Text = tcTrigger.TabPages[(int)TriggerType.STOP_TRIGGER].Text.TrimEnd('*');
                    if (isDirty)
                        tcTrigger.TabPages[(int)TriggerType.STOP_TRIGGER].Text += "*";
                    break;
            }
        }

        /// <summary>
        /// This function is used to uninitialize the form's data structures when closed.
        /// </summary>
        public void Uninitialize()
        {
            #region Unregister event handlers for start-tab
            // Each removal builds a new delegate for the same method on this instance, and that
            // delegate matches the one attached in InitializeForm. This detaches the text and drag
            // handlers of both signal boxes.
            txtStartSignalName.TextChanged -= new EventHandler(TextChangedEventForStartTab);
            txtStartDelay.TextChanged -= new EventHandler(TextChangedEventForStartTab);
            txtStartSignalValue.TextChanged -= new EventHandler(TextChangedEventForStartTab);
            txtStartTimeLimit.TextChanged -= new EventHandler(TextChangedEventForStartTab);
            txtStartSignalName.DragEnter -= new DragEventHandler(DragEnterEventHandler);
            txtStartSignalName.DragDrop -= new DragEventHandler(DropEventHandler);
            #endregion

            #region Unregister event handlers for stop-tab
            txtStopDelay.TextChanged -= new EventHandler(TextChangedEventForStopTab);
            txtStopSignalValue.TextChanged -= new EventHandler(TextChangedEventForStopTab);
            txtStopSignalName.TextChanged -= new EventHandler(TextChangedEventForStopTab);
            txtStopTimeLimit.TextChanged -= new EventHandler(TextChangedEventForStopTab);
            txtStopSignalName.DragEnter -= new DragEventHandler(DragEnterEventHandler);
            txtStopSignalName.DragDrop -= new DragEventHandler(DropEventHandler);
            #endregion
        }

        /// <summary>
        /// This function is used to disable all GUI controls.
        /// </summary>
        /// <returns></returns>
        public bool TriggerStarted()
        {
            // Both tabs, including their Enable boxes, are locked.
            EnableControls(false, false, TriggerType.START_TRIGGER);
            EnableControls(false, false, TriggerType.STOP_TRIGGER);

            return true;
        }

        /// <summary>
        /// This function is used to update the UI controls.
        /// </summary>
        /// <returns></returns>
        public bool TriggerStoped()
        {
            // Reloads both tabs from the active rules, which also restores the enable states that
            // TriggerStarted switched off.
            UpdateEditControl(TriggerType.START_TRIGGER);
            UpdateEditControl(TriggerType.STOP_TRIGGER);

            return true;
        }

        private string CreateTriggerSignalText(string measurementName, string signalFullPath)
        {
            // When the measurement name is empty, only the path is shown, with null mapped to an
            // empty string. Otherwise "Run1" and "a/b" give "Run1 : a/b".
            if (measurementName == string.Empty)
            {
                return signalFullPath ?? "";
            }
            return measurementName + " : " + signalFullPath;
        }
        #endregion
        #region Interface IToolWindow

        /// <summary>
        /// Returns the GUID 
        /// </summary>
        public Guid Guid
        {
            // A new Guid is built on every read, but it always has the same value, so identity
            // checks must compare values rather than references.
            get { return new Guid("479EC9D8-277A-4994-9CDF-2A46042CCFDD"); }
        }

        /// <summary>
        /// Sets the window's icon and caption on the site that hosts it.
        /// </summary>
        public void SetSite(IToolWindowSite site)
        {
            site.AddIcon(Resources.IMG_Trigger);
            site.Caption = Resources.IDS_TITLE_TRIGGER_TAB;
        }

        public object WindowContent
        {
            get { return this; }
        }

        #endregion

        #region Implementation IWindow
        /// <summary>
        /// Command bindings that are active if the content window has the focus.
        /// </summary>
        public FrameCommandBindings Commands
        {
            // No command bindings are provided for this window.
            get { return null; }
        }

        /// <summary>
        /// KeyboardContext that can be used to define what keyboard action can enabled or disabled.
        /// </summary>
        public IKeyboardContext KeyboardContext
        {
            get { return null; }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the three service references are cleared. A later UpdateEditControl then sees no
        /// trigger manager and shows the empty, locked tab.
        /// </summary>
        public void Dispose()
        {
            measurementManager = null;
            triggerManager = null;
            messageWrapper = null;
        }
        #endregion

        #region Event Handle Functions

        #region stop-tab
        /// <summary>
        /// This function is used to process (de-/)activations resulting from dis-/enabling the trigger functionality or the different trigger types
        /// </summary>
        private void SetStopTriggerOptions(object sender, EventArgs e)
        {
            // The enable states are updated first, then the data; UpdateData reads only the
            // checkbox, radio button and combo values, not the enable states.
            UpdateControlEnableStates(TriggerType.STOP_TRIGGER);
            UpdateData(TriggerType.STOP_TRIGGER);
        }

        /// <summary>
        /// This function is to process changes in the edit field of trigger-conditions.
        /// </summary>
        private void TextChangedEventForStopTab(object sender, EventArgs e)
        {
            // The rule must exist and have at least one condition before condition 0 is read.
            if (triggerManager?.ActiveStopTriggerRule != null &&
                triggerManager.ActiveStopTriggerRule.TriggerConditions != null &&
                triggerManager.ActiveStopTriggerRule.TriggerConditions.Count > 0)
            {
                // The sender decides which condition value is written.
                TextBox textBox = sender as TextBox;
                double textBoxValue = 0;

                // Text that does not parse, such as an empty field, leaves the condition value
                // unchanged. Parsing reads the point as the boxes do, whatever the culture.
                bool isValid = Double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out textBoxValue);
                var condition = triggerManager.ActiveStopTriggerRule.TriggerConditions[0];

                if (textBox != null && condition != null)
                {
                    // Boxes are matched by their Name strings, so each designer name on this tab
                    // must stay unique.
                    if (textBox.Name == txtStopTimeLimit.Name)
                    {
                        if (isValid)
                        {
                            condition.TimeLimit = textBoxValue;
                        }
                    }
                    else if (textBox.Name == txtStopSignalValue.Name)
                    {
                        if (isValid)
                        {
                            condition.SignalValue = textBoxValue;
                        }
                    }
                    else if (textBox.Name == txtStopSignalName.Name)
                    {
                        // The signal is stored only while the condition is in trigger mode. In
                        // time-limit mode a drop changes only the path fields and the text.
                        if (measurementManager != null && condition.ConditionType == ConditionType.StartCondition)
                        {
                            // The lookup uses the fields that were filled by the drop or by
                            // UpdateEditControl, not the display text, which may carry a
                            // measurement name prefix.
                            var signal = measurementManager.GetSignal(stopSignalRTP, stopSignalFullPath);
                            condition.TriggerSignal = signal;
                        }
                    }
                    else if (textBox.Name == txtStopDelay.Name)
                    {
                        if (isValid)
                        {
                            condition.DelayValue = textBoxValue;
                        }
                    }
                }
            }
        }
        #endregion

        #region start-tab

        /// <summary>
        /// This function is used to process (de-/)activations resulting from dis-/enabling the trigger functionality or the different trigger types
        /// </summary>
        private void SetStartTriggerOptions(object sender, EventArgs e)
        {
            // Same order as on the stop tab: enable states first, then the model update.
            UpdateControlEnableStates(TriggerType.START_TRIGGER);
            UpdateData(TriggerType.START_TRIGGER);
        }

        /// <summary>
        /// This function is to process changes in the edit field of trigger-conditions.
        /// </summary>
        private void TextChangedEventForStartTab(object sender, EventArgs e)
        {
            // The same guard as on the stop tab, applied to the start rule.
            if (triggerManager?.ActiveStartTriggerRule != null &&
                triggerManager.ActiveStartTriggerRule.TriggerConditions != null && 
                triggerManager.ActiveStartTriggerRule.TriggerConditions.Count > 0)
            {
                TextBox textBox = sender as TextBox;
                double textBoxValue = 0;

                bool isValid = Double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out textBoxValue);
                var condition = triggerManager.ActiveStartTriggerRule.TriggerConditions[0];
                 
                if (textBox != null && condition != null)
                {
                    if (textBox.Name == txtStartTimeLimit.Name)
                    {
                        if (isValid)
                        {
                            condition.TimeLimit = textBoxValue;
                        }
                    }
                    else if (textBox.Name == txtStartSignalValue.Name)
                    {
                        if (isValid)
                        {
                            condition.SignalValue = textBoxValue;
                        }
                    }
                    else if (textBox.Name == txtStartSignalName.Name)
                    {
                        // As on the stop tab, the signal is written only in trigger mode and only
                        // when a measurement manager is set.
                        if (measurementManager != null && condition.ConditionType == ConditionType.StartCondition)
                        {
                            // The stored base trace path and full path together identify the
                            // signal, so both fields must be filled before the box text changes.
                            var signal = measurementManager.GetSignal(startSignalRTP, startSignalFullPath);
                            condition.TriggerSignal = signal;
                        }
                    }
                    else if (textBox.Name == txtStartDelay.Name)
                    {
                        if (isValid)
                        {
                            condition.DelayValue = textBoxValue;
                        }
                    }
                }
            }
        }
      
        #endregion
        #region drap and drop handling
        public void DropEventHandler(object sender, DragEventArgs e)
        {
            // Only text boxes are handled. A drop on any other sender is ignored.
            TextBox textBox = sender as TextBox;

            if (textBox == null)
                return;

            // The data is expected to be a list of pairs, each holding a measurement ID and a
            // signal path. Only the first pair is used.
            var data = e.Data.GetData(ClipboardDataFormats.VariableDescription) as System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Guid, string>>;

            if (data != null)
            {
                // Requires MeasurementManager to be set. An unknown measurement ID drops the data
                // silently.
                var measurement = measurementManager.GetMeasurementByID(data[0].Key);

                if (measurement != null)
                {
                   
                    // Any box other than the start signal box is treated as the stop signal box.
                    if(textBox.Name == txtStartSignalName.Name)
                    {
                        startSignalFullPath = data[0].Value;
                        startSignalRTP = measurement.BaseTracePath;
                    }
                    else
                    {
                        stopSignalFullPath = data[0].Value;
                        stopSignalRTP = measurement.BaseTracePath;
                    }

                    // Setting the text raises the TextChanged handler of that tab, which resolves
                    // the new path into the condition signal.
                    textBox.Text = CreateTriggerSignalText(measurement.Name, data[0].Value);
                }
            }
            else
            {
                // Reached only when the drop carried no variable description list of that type.
                messageWrapper.Submit(new IDS_TRIGGER_TRY_DROP_NO_SIGNAL(Resources.IDS_CONTEXTMENU_SIMULATION_RESULTS));
            }
        }

        public void DragEnterEventHandler(object sender, DragEventArgs e)
        {
            var data = e.Data.GetData(ClipboardDataFormats.VariableDescription) as System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Guid, string>>;

            // Copy is offered only for exactly one signal of a simulation measurement. In other
            // cases inside this branch the effect is left as it was.
            if ((data != null) && (data.Count == 1))
            {
                // Without a measurement manager, the effect is left unchanged.
                if (measurementManager != null)
                {
                    var measurement = measurementManager.GetMeasurementByID(data[0].Key);

                    if (measurement != null && measurement.MeasurementType == MeasurementType.Simulation)
                    {
                        // The path must name a signal of the model namespace in that measurement.
                        if (measurement.FindSignal(data[0].Value, SignalType.ModelNamespace) != null)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                    }
                }
            }
            else
            {
                // Rejects any data that is not a single variable description.
                e.Effect = DragDropEffects.None;
            }
        }
      #endregion

      #region event handling for keyboard navigation
        /// <summary>
        /// Only the Shift key itself changes the flag; other keys pass through.
        /// </summary>
        private void tcTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                shiftKeyPressed = true;
             }
        }

        private void tcTrigger_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                shiftKeyPressed = false;
            }
        }

        /// <summary>
        /// Tab is handled on KeyPress and moves focus among the controls, wrapping at the ends;
        /// Shift+Tab moves backward.
        /// </summary>
        private void tcTrigger_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\t')
            {
                // The arguments allow only tab-stop controls, include nested controls, and wrap
                // from the last control to the first.
                SelectNextControl(ActiveControl, !shiftKeyPressed, true, true, true);
            }
        }
        #endregion

        #region Help
        private void TriggerEditControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The start tab opens one help topic; any other selected tab opens the other.
            if (tcTrigger.SelectedTab == tbStartTriggerRule)
            {
                BaseLibraries.FrameSupport.ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, 29051);
            }
            else
            {
                BaseLibraries.FrameSupport.ServiceProviderAdapter.HelpManager.DisplayHelp(string.Empty, 29052);
            }
        }
        #endregion
        #endregion
    }
}
