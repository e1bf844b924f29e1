using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.BaseLibraries.Controls;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.PlotManager.GUI;

namespace torneTec.ModelDesk.PlotManager.Trigger
{
    public partial class TriggerRule :  ITriggerRule
    {
        #region member

        private List<ITriggerCondition> triggerConditionList;
        /// <summary>
        /// Type of this trigger
        /// </summary>
        private TriggerType triggerType;
        /// <summary>
        /// name of this trigger rule
        /// </summary>
        private string name;
        /// <summary>
        /// comment of this trigger rule
        /// </summary>
        private string comment;

        /// <summary>
        /// Author of this trigger rule
        /// </summary>
        private string author;

        /// <summary>
        /// Defines whether this trigger is enabled or not.
        /// </summary>
        private EnableTriggerState isTriggerEnabled;

        /// <summary>
        /// Defines if the trigger is dirty.
        /// </summary>
        private bool isDirty;

        private TriggerEditControl triggerEditControl;

        private DateTime creationDate;

        private DateTime modifiedDate;

        private IMessageWrapperExt messageWrapper;

        private IMeasurementManager measurementManager;

        private ISerializationHelper serializationHelper;

        private bool xmlFileVersionIsOk;
        private string version = string.Empty;
        private string currentVersion;

        private bool isOpen = false;

        #endregion

        #region Events

        public event TriggerRuleEventHandler OnTriggerRuleChange;

        #endregion

        #region ctor

        /// <summary>
        /// Criteria Constructor
        /// </summary>
        public TriggerRule(TriggerType triggerType, TriggerEditControl triggerEditControl, IMessageWrapperExt messageWrapper,
            IMeasurementManager measurementManager, IMDLDProjectManagerAdapter projectManagerAdapter)
        {
            creationDate = DateTime.Now;
            modifiedDate = DateTime.Now;
            // The version this code writes and expects; CheckFileVersion compares it numerically
            // with the version read from the file.
            currentVersion = "2.0";
            triggerConditionList = new List<ITriggerCondition>();

            this.triggerType = triggerType;
            this.triggerEditControl = triggerEditControl;
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.projectManagerAdapter = projectManagerAdapter;
            CreateNewTriggerCondition();
        }
        
        /// <summary>
        /// Criteria Constructor
        /// </summary>
        public TriggerRule(TriggerType triggerType, String author, String comment, String name, EnableTriggerState isTriggerEnabled, 
            TriggerEditControl triggerEditControl, IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager,
            IMDLDProjectManagerAdapter projectManagerAdapter)
        {
            creationDate = DateTime.Now;
            modifiedDate = DateTime.Now;
            currentVersion = "2.0";
            triggerConditionList = new List<ITriggerCondition>();

            this.triggerType = triggerType;
            this.name = name;
            this.comment = comment;
            this.author = author;
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.projectManagerAdapter = projectManagerAdapter;
            this.isTriggerEnabled = isTriggerEnabled;
            this.triggerEditControl = triggerEditControl;
            CreateNewTriggerCondition();
        }

        /// <summary>
        /// Copies the fields of an existing rule and names the copy after the file. The condition
        /// list is shared by reference, not duplicated, and no default condition is created. If
        /// triggerRule is null the list stays null, so Open, Close and CheckValidity would throw
        /// until conditions are set.
        /// </summary>
        public TriggerRule(ITriggerRule triggerRule, string fileName, TriggerEditControl triggerEditControl, IMessageWrapperExt messageWrapper,
            IMeasurementManager measurementManager, IMDLDProjectManagerAdapter projectManagerAdapter)
        {
            creationDate = DateTime.Now;
            modifiedDate = DateTime.Now;
            currentVersion = "2.0";

            this.triggerEditControl = triggerEditControl;
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.projectManagerAdapter = projectManagerAdapter;

            if (null != triggerRule)
            {
                name = fileName;
                triggerConditionList = triggerRule.TriggerConditions;
                triggerType = triggerRule.Type;
                comment = triggerRule.Comment;
                author = triggerRule.Author;
                isTriggerEnabled = triggerRule.IsTriggerEnabled;
                version = triggerRule.VersionOfDocument;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// return the file format version of actual xml document
        /// </summary>
        public string VersionOfDocument
        {
            // The getter returns the version this code writes, while the setter stores the version
            // read from the file, so a set value never comes back through the getter.
            get { return currentVersion; }
            set { if (value != null)version = value; }
        }

        /// <summary>
        /// returns whether the file version is supported or not
        /// </summary>
        public bool DoesXMLFileVersionIsSame
        {
            // True only when both version strings parse as numbers and are equal, so "2" and "2.0"
            // count as the same.
            get { return CheckFileVersion(); }
        }

        public List<ITriggerCondition> TriggerConditions
        {
            get { return triggerConditionList; }
            // A null value is ignored, so the list is never reset to null through this setter.
            set { if (null !=value)triggerConditionList = value; }
        }

        public string ContentIdOfMeasurement
        {
            get; set;
        }

        /// <summary>
        /// Name (Identifier) of this trigger.
        /// </summary>
        public string Name
        {
            get { return name; }
            set 
            { 
                // Null or blank values are ignored silently. The field is assigned before the change
                // event is raised, so the dirty flag and the handlers see the new name.
                if(value != null && value.Trim() != string.Empty)
                {
                    name = value; 
                    RaiseTriggerRuleChangedEvent();
                }
            }
        }

        /// <summary>
        /// start or stop trigger
        /// </summary>
        public TriggerType Type
        {
            get { return triggerType; }
            set { triggerType = value; }
        }

        /// <summary>
        /// Comment of this trigger
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set 
            { 
                // An empty comment is kept: the user may clear it.
                if(value != null)
                {
                    RaiseTriggerRuleChangedEvent();
                    comment = value; 
                }
            }
        }

        /// <summary>
        /// Author of this trigger
        /// </summary>
        public string Author
        {
            get { return author; }
            set 
            { 
                if(value != null && value.Trim() != string.Empty)
                {
                    RaiseTriggerRuleChangedEvent();
                    author = value; 
                }
            }
        }

        /// <summary>
        /// defines whether the trigger is enabled or not
        /// </summary>
        public EnableTriggerState IsTriggerEnabled
        {
            get { return isTriggerEnabled; }
            set
            {
                // Must run before the field is assigned, because it compares the stored old state
                // with the new one to decide whether to add or remove the trigger signal. Setting
                // the same state again still marks the rule dirty.
                CheckTriggerEnableState(value);
                RaiseTriggerRuleChangedEvent();
                isTriggerEnabled = value;
            }
        }
        
        /// <summary>
        /// Returns wheather the trigger rule needs to be saved, because it has changed.
        /// Only the trigger object can set this flag to true.
        /// </summary>
        public bool IsTriggerRuleDirty
        {
            get { return isDirty; }
            set
            {
                // While loading, every dirty change is dropped, including the reset to false, so
                // deserialising the setters does not mark the rule as changed.
                if (IsLoading == false)
                {
                    isDirty = value;

                    // Without a name there is no project item to flag, so only the local field
                    // changes.
                    if (Name != null)
                    {
                        projectManagerAdapter.SetItemDirtyFlag(isDirty, GetExperimentContentType(), Name);
                        triggerEditControl.UpdateDirtyFlag(triggerType, isDirty);
                    }
                }
            }
        }

        /// <summary>
        /// modified date of the trigger
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }

        /// <summary>
        /// creation date of the trigger
        /// </summary>
        public DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public bool IsLoading
        {
            get;
            set;
        }

        #endregion

        #region methods

        /// <summary>
        /// Add a trigger condition to the list of conditions
        /// </summary>
        /// <param name="triggerCondition"></param>
        public void AddTriggerCondition(ITriggerCondition triggerCondition)
        {
            // A null argument still raises the change event and marks the rule dirty.
            if (null == triggerConditionList)
            {
                triggerConditionList = new List<ITriggerCondition>();
            }

            if (null != triggerCondition)
            {
                triggerConditionList.Add(triggerCondition);
            }

            RaiseTriggerRuleChangedEvent();
        }

        /// <summary>
        /// Add temporary condition signals to the measurement
        /// </summary>
        public void AddTemporaryTriggerSignalsToMeasurement()
        {
            foreach (ITriggerCondition triggerCondition in TriggerConditions)
            {
                AddTriggerSignalToMeasurement(triggerCondition);
            }
        }

        /// <summary>
        /// Removes temporary condition signals from the measurement
        /// </summary>
        public void RemoveTemporaryTriggerSignalsFromMeasurement()
        {
            foreach (ITriggerCondition triggerCondition in TriggerConditions)
            {
                RemoveTriggerSignalFromMeasurement(triggerCondition);
            }
        }

        /// <summary>
        /// load all trigger information from the xml file
        /// </summary>
        /// <returns></returns>
        public bool Load(ITriggerSerializer triggerSerializer)
        {
            bool loaded = false;

            if (triggerSerializer != null)
            {
                // Handlers are attached only after deserialisation succeeds, so edits to the
                // loaded conditions mark the rule dirty from then on. Each successful Load adds
                // handlers again to the same condition objects.
                if (triggerSerializer.DeserializeTrigger(this))
                {
                    IsTriggerRuleDirty = false;
                    loaded = true;

                    foreach(ITriggerCondition condition in TriggerConditions)
                    {
                        condition.OnTriggerRuleChanged += new TriggerConditionEventHandler(TriggerConditionChangedEventHandler);
                    }
                }
            }
            
            return loaded;
        }

        /// <summary>
        /// Open trigger: add temporary trigger signal to trigger component
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            isOpen = true;

            // Only the first condition's signal is registered with the measurement; other
            // conditions are ignored here.
            if (triggerConditionList.Count > 0)
            {
                AddTriggerSignalToMeasurement(triggerConditionList[0]);
            }

            return true;
        }

        public bool Close()
        {
            isOpen = false;

            if (triggerConditionList.Count > 0)
            {
                RemoveTriggerSignalFromMeasurement(triggerConditionList[0]);
            }

            return true;
        }

        /// <summary>
        /// Save this trigger to the xml format file
        /// </summary>
        /// <returns></returns>
        public bool Save(ITriggerSerializer triggerSerializer)
        {
            bool retValue = false;

            if (triggerSerializer != null)
            {
                if (triggerSerializer.SerializeTrigger(this))
                {
                    IsTriggerRuleDirty = false;
                    
                    retValue = true;
                }
            }
            
            return retValue;
        }

        /// <summary>
        /// Check wheather the trigger is valid
        /// </summary>
        /// <returns> 'true' valid, 'false' not valid</returns>
        public bool CheckValidity()
        {
            // Checks every condition, so one call may show several messages. Any failure disables
            // the rule and raises a change event.
            bool valid = true;
            // test all conditions
            foreach (ITriggerCondition triggerCondition in TriggerConditions)
            {
                switch (triggerCondition.ConditionType)
                {
                    // if condition depends on time interval we have to check the time limit. It must not be negative
                    case ConditionType.TimeInterval:
                        {
                            // A time limit of zero is allowed; only negative values fail.
                            if (triggerCondition.TimeLimit < 0)
                            {
                                switch (Type)
                                {
                                    case TriggerType.StartTrigger:
                                    {
                                        messageWrapper.Submit(new IDS_TRIGGERCONDITION_TIMELIMIT_ERROR(Resources.IDS_USER_START_TIME), DialogResultCode.Ok);
                                        break;
                                    }
                                    case TriggerType.StopTrigger:
                                    {
                                        messageWrapper.Submit(new IDS_TRIGGERCONDITION_TIMELIMIT_ERROR(Resources.IDS_USER_TIME_LIMIT), DialogResultCode.Ok);
                                        break;
                                    }
                                }
                                

                                valid = false;
                            }
                            break;
                        }
                    // if condition depends on a signal check the validity of the signals
                    case ConditionType.Signal:
                        {
                            // check if trigger is used for start or stop but has start/stop signal specified
                            if (triggerCondition.TriggerSignal.FullPath == Resources.IDS_TXT_START_SIGNAL_NAME ||
                                triggerCondition.TriggerSignal.FullPath == Resources.IDS_TXT_STOP_SIGNAL_NAME)
                            {
                                switch (Type)
                                {
                                    case TriggerType.StartTrigger:
                                    {
                                        messageWrapper.Submit(new IDS_START_TRIGGER_MISSING_SIGNAL(Name), DialogResultCode.Ok);
                                        break;
                                    }
                                    case TriggerType.StopTrigger:
                                    {
                                        messageWrapper.Submit(new IDS_STOP_TRIGGER_MISSING_SIGNAL(Name), DialogResultCode.Ok);
                                        break;
                                    }
                                }

                                valid = false;

                            }
                            // either trigger start or stop signal is not used by trigger nor trigger is used for start or stop, so check if signal exists
                            else
                            {
                                IMeasurement currentMeasurement = measurementManager.GetMeasurementByID(triggerCondition.TriggerSignal.MeasurementID);

                                // A measurement that cannot be found is not treated as an error;
                                // only a signal absent from a found measurement fails.
                                if ((currentMeasurement != null) && (false == currentMeasurement.MeasurementSignalList.ContainsValue(triggerCondition.TriggerSignal)))
                                {
                                    messageWrapper.Submit(new IDS_TRIGGER_MISSING_SIGNAL(triggerCondition.TriggerSignal.FullPath), DialogResultCode.Ok);

                                    valid = false;
                                }
                            }
                            break;
                        }
                }
            }

            if (!valid)
            {
                // disable trigger because it has not passed the validity test.
                IsTriggerEnabled = EnableTriggerState.Disabled;

                messageWrapper.Submit(new IDS_TRIGGER_IGNORED(Name), DialogResultCode.Ok);
            }
            return valid;
        }

        /// <summary>
        /// shows the properties dialog
        /// </summary>
        public void ShowPropertiesDialog()
        {
            // The dialog does not use the serialization helper when it shows properties.
            using (DescriptionDialog properties = new DescriptionDialog(serializationHelper, projectManagerAdapter, messageWrapper, DescriptionDialogUsageType.ShowProperties))
            {
                properties.SetContent(Name, Author, Comment);

                // Name is not copied back, so this dialog cannot rename the rule. Every type other
                // than StopTrigger opens the dialog as a start trigger file.
                if (properties.OpenDialog(triggerType != TriggerType.StopTrigger ? FileTypes.StartTrigger : FileTypes.StopTrigger) == System.Windows.Forms.DialogResult.OK)
                {
                    Author = properties.Author;
                    Comment = properties.Description;
                }
            }
        }

        /// <summary>
        /// creates and initialize first condition for trigger                 
        /// </summary>
        private void CreateNewTriggerCondition()
        {
            ITriggerOperandItem triggerTermItem;
            ITriggerCondition triggerCondition;
            // The placeholder signal has an empty measurement ID. Because the default condition is
            // a time interval, no signal is added to a measurement for it.
            ISignal triggerSignal = new Measurements.Signal(Resources.IDS_TXT_START_SIGNAL_NAME, Guid.Empty);
            triggerSignal.FullPath = Resources.IDS_TXT_START_SIGNAL_NAME;
            
            
            if (triggerType == TriggerType.StartTrigger)
            {
                triggerTermItem = new TriggerOperandItem
                    (TriggerOperand.POSEDGE, Resources.IDS_TRIGGER_OPERAND_ITEM_POS_EDGE);
                // Start rules default to a rising edge and stop rules to a falling edge. The
                // numeric arguments are passed through as given.
                triggerCondition = new TriggerCondition(triggerSignal, triggerTermItem, 0.0, 0.0, 10, ConditionType.TimeInterval, measurementManager);
                // Runs from the constructor, so a new rule starts out dirty and calls the project
                // adapter before the object is fully set up.
                AddTriggerCondition(triggerCondition);
            }
            else
            {
                triggerTermItem = new TriggerOperandItem(TriggerOperand.NEGEDGE, Resources.IDS_TRIGGER_OPERAND_ITEM_NEG_EDGE);
                triggerCondition = new TriggerCondition(triggerSignal, triggerTermItem, 0.0, 0.0, 10, ConditionType.TimeInterval, measurementManager);
                AddTriggerCondition(triggerCondition);
            }
            UpdateEditControl();
            // The handler is attached after AddTriggerCondition, so creating the default condition
            // does not fire it.
            triggerCondition.OnTriggerRuleChanged += new TriggerConditionEventHandler(TriggerConditionChangedEventHandler);
        }

        /// <summary>
        /// Removes all connections etc
        /// </summary>
        public void Uninitialize()
        {
            // Disabling while the list still holds the conditions removes the trigger signal from
            // the measurement.
            IsTriggerEnabled = EnableTriggerState.Disabled;

            // Handlers are detached one by one so that removed conditions no longer mark this rule
            // dirty.
            while (triggerConditionList.Count != 0)
            {
                ITriggerCondition condition = triggerConditionList[0];
                triggerConditionList.Remove(condition);
                condition.OnTriggerRuleChanged -= TriggerConditionChangedEventHandler;
                condition = null;
            }

            IsTriggerRuleDirty = false;
            // Null is ignored by these setters, so the comment and author keep their values.
            Comment = null;
            Author = null;
        }

        /// <summary>
        /// Updated the editcontrol associated with the trigger.	
        /// </summary>
        public void UpdateEditControl()
        {
            if (null != triggerEditControl)
            {
                triggerEditControl.UpdateEditControl(triggerType);
            } 
        }

        #endregion

        #region private methods

        private bool CheckFileVersion()
        {
            xmlFileVersionIsOk = false;
            // If either string fails to parse, the result stays false.
            if (null != currentVersion)
            {
                double versionDouble = 0.0;
                double currentVersionDouble = 0.0;


                if (Double.TryParse(currentVersion, out currentVersionDouble))
                {
                    if (Double.TryParse(version, out versionDouble))
                    {
                        if (versionDouble == currentVersionDouble)
                        {
                            xmlFileVersionIsOk = true;
                        }
                        else
                        {
                            xmlFileVersionIsOk = false;
                        } 
                    }
                }
            }

            return xmlFileVersionIsOk;
        }

        private ExperimentContentType GetExperimentContentType()
        {
            ExperimentContentType retVal = ExperimentContentType.Undefined;
            // Any other type gives Undefined to the project adapter.
            switch (Type)
            {
                case TriggerType.StartTrigger:
                    retVal = ExperimentContentType.StartTrigger;
                    break;
                case TriggerType.StopTrigger:
                    retVal = ExperimentContentType.StopTrigger;
                    break;
            }
            return retVal;
        }


        private void CheckTriggerEnableState(EnableTriggerState newState)
        {
            // change of enable trigger status
            if (isTriggerEnabled == EnableTriggerState.Disabled && newState == EnableTriggerState.Enabled)
            {
                if (triggerConditionList.Count > 0)
                {
                    // enable all triggers 

                    AddTriggerSignalToMeasurement(triggerConditionList[0]);
                }
            }
            else if (isTriggerEnabled == EnableTriggerState.Enabled && newState == EnableTriggerState.Disabled)
            {
                // disable all triggers
                if (triggerConditionList.Count > 0)
                {
                    RemoveTriggerSignalFromMeasurement(triggerConditionList[0]);
                }
            }
        }

        /// <summary>
        /// Helper function to add measurement signals to a component (trigger component)
        /// </summary>
        /// <param name="condition"></param>
        private void AddTriggerSignalToMeasurement(ITriggerCondition condition)
        {
            // only condition based on signal must be added to measurement signals by this call.
            if (null != condition && null != condition.TriggerSignal)
            {
                if (condition.ConditionType == ConditionType.Signal)
                {
                    IMeasurement measurement = measurementManager?.GetMeasurementByID(condition.TriggerSignal.MeasurementID);
                    // Called before the null check only through ?., presumably to make sure a
                    // value store exists before the signal is added; it has no effect when no
                    // measurement is found.
                    measurement?.GetValueStore(condition.TriggerSignal);
                    if (measurement == null) return;
                    measurement.AddTriggerSignal(condition.TriggerSignal);
                }
            }
        }

        /// <summary>
        /// Helper function to remove a signal from a component (trigger component)
        /// </summary>
        /// <param name="condition"></param>
        private void RemoveTriggerSignalFromMeasurement(ITriggerCondition condition)
        {
            // only condition based on signal must be removed from measurement signals by this call.
            if (null != condition && null != condition.TriggerSignal)
            {
                if (condition.ConditionType == ConditionType.Signal)
                {
                    IMeasurement measurement = measurementManager?.GetMeasurementByID(condition.TriggerSignal.MeasurementID);
                    if (measurement == null) return;
                    measurement.RemoveTriggerSignal(condition.TriggerSignal);
                }
            }
        }

        private void TriggerConditionChangedEventHandler()
        {
            RaiseTriggerRuleChangedEvent();
        }

        private void RaiseTriggerRuleChangedEvent()
        {
            // Only the rule itself sets the flag to true, through this method, so every change
            // also updates the modified date.
            IsTriggerRuleDirty = true;
            ModifiedDate = DateTime.Now;

            // inform Dashboard and PlotManager component that something has been changed
            OnTriggerRuleChange?.Invoke();
        }
        
        #endregion
    }
}
