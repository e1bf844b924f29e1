using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.Common.MessageHandler;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Trigger;

namespace torneTec.ModelDesk.PlotManager.Serialization
{
    /// <summary>
    /// Class for serialization and deserialization of a trigger
    /// </summary>
    public partial class TriggerSerializer : ITriggerSerializer, IDisposable
    {
        /// <summary>
        /// access to file system
        /// </summary>
        private ISerializationHelper serializationHelper;

        /// <summary>
        /// Measurement manager component to access all measurements.
        /// </summary>
        private IMeasurementManager measurementManager;

        /// <summary>
        /// Reference to the trigger edit control.
        /// </summary>
        private TriggerEditControl triggerEditControl;

        /// <summary>
        /// Interface for accessing the message wrapper.
        /// </summary>
        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// Constructor of TriggerSerializer.
        /// </summary>
        /// <param name="serializationHelper">The helper for serialization.</param>
        /// <param name="triggerEditControl">The control for trigger editing. </param>
        /// <param name="messageWrapper">The wrapper for messaging.</param>
        /// <param name="projectManagerAdapter">The adapter for project managing.</param>
        public TriggerSerializer(ISerializationHelper serializationHelper,
                TriggerEditControl triggerEditControl,
                IMessageWrapperExt messageWrapper,
                IMDLDProjectManagerAdapter projectManagerAdapter)
        {
            this.serializationHelper = serializationHelper;
            this.triggerEditControl = triggerEditControl;
            this.messageWrapper = messageWrapper;
            this.projectManagerAdapter = projectManagerAdapter;
        }

        /// <summary>
        /// Measurement manager component to access all measurements.
        /// </summary>
        public IMeasurementManager MeasurementManager { set { if (value != null) measurementManager = value; } }

        #region ITriggerSerializer Members

        /// <summary>
        /// generate xml file for trigger rule
        /// </summary>
        /// <param name="triggerRule">trigger rule</param>
        /// <returns><c>true</c> if it was successful</returns>
        public bool SerializeTrigger(ITriggerRule triggerRule)
        {
            FileInfo fileInfo = null;

            if (serializationHelper != null)
            {
                // Generate Absolute Path to Pool
                String path = null;
                // For a rule type other than start or stop, the path stays null and the FileInfo
                // constructor throws.
                if (triggerRule.Type == TriggerType.StartTrigger)
                {
                    path = serializationHelper.GenerateAbsoluteFilePath(FileTypes.StartTrigger, triggerRule.Name, null, ScopeType.Session);
                }
                else if (triggerRule.Type == TriggerType.StopTrigger)
                {
                    path = serializationHelper.GenerateAbsoluteFilePath(FileTypes.StopTrigger, triggerRule.Name, null, ScopeType.Session);
                }
                fileInfo = new FileInfo(path);

                // The trigger pool folder may not exist yet in a new session, so it is created
                // before the writer opens the file.
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // The writer overwrites any existing file with the same rule name.
                XmlWriter writer = XmlWriter.Create(path, settings);

                writer.WriteStartElement("TriggerRule");
                // write header
                writer.WriteStartElement("Header");
                writer.WriteElementString("TriggerType", triggerRule.Type == TriggerType.StartTrigger ? nameof(TriggerType.StartTrigger) : nameof(TriggerType.StopTrigger));

                // The header has already been started at this point, so an early return leaves a
                // truncated file on disk.
                IApplicationWrapperHolder wrapperHolder = FactoryManager.Instance.GetFactory<IApplicationWrapperHolder>();
                if (wrapperHolder == null)
                {
                    // Error transfer file to current project.
                    writer.Close();
                    return false;
                }

                // The version text is fixed and does not come from the rule's VersionOfDocument.
                writer.WriteElementString("Version", "2.0");
                writer.WriteElementString("TriggerState", triggerRule.IsTriggerEnabled == EnableTriggerState.TriggerEnabled ? nameof(EnableTriggerState.TriggerEnabled) : nameof(EnableTriggerState.TriggerDisabled));
                // Dates are written with the current culture, and the loader reads them back with
                // DateTime.TryParse using the culture current at load time.
                writer.WriteElementString("CreationDate", triggerRule.CreationDate.ToString());
                writer.WriteElementString("ModifiedDate", triggerRule.ModifiedDate.ToString());

                // A null comment or author is replaced on the rule itself as well as in the file,
                // because the writer needs a string.
                if (triggerRule.Comment == null)
                {
                    triggerRule.Comment = string.Empty;
                }

                writer.WriteElementString("Comment", triggerRule.Comment);

                if (triggerRule.Author == null)
                {
                    triggerRule.Author = string.Empty;
                }
                writer.WriteElementString("Author", triggerRule.Author);
                writer.WriteEndElement();

                // write trigger conditions
                writer.WriteStartElement("TriggerConditions");
                // Every condition is cast to TriggerCondition, so a different ITriggerCondition
                // implementation throws here.
                foreach (TriggerCondition condition in triggerRule.TriggerConditions)
                {
                    writer.WriteStartElement("Condition");
                    writer.WriteElementString("ConditionType", condition.ConditionType == ConditionType.Signal ? nameof(ConditionType.Start) : nameof(ConditionType.Stop));
                    // Numbers use the current culture, which matters because the loader reads them
                    // back with Double.TryParse.
                    writer.WriteElementString("TimeValue", condition.TimeLimit.ToString());
                    writer.WriteElementString("SignalValue", condition.SignalValue.ToString());
                    writer.WriteElementString("DelayValue", condition.DelayValue.ToString());

                    writer.WriteElementString("TriggerOperandItem", condition.TriggerOperandItem.TriggerTerm == TriggerOperand.PositiveEdge ? nameof(TriggerOperand.PositiveEdge) : nameof(TriggerOperand.NegativeEdge));

                    // A missing signal is replaced on the condition with a placeholder named after
                    // the start or stop signal, so the saved file always has a signal name.
                    if (condition.TriggerSignal == null)
                    {
                        condition.TriggerSignal = new Signal("TempName", Guid.Empty);
                        if (triggerRule.Type == TriggerType.StartTrigger)
                        {
                            condition.TriggerSignal.FullPath = Properties.Resources.IDS_TXT_START_SIGNAL_NAME;
                        }
                        else if (triggerRule.Type == TriggerType.StopTrigger)
                        {
                            condition.TriggerSignal.FullPath = Properties.Resources.IDS_TXT_STOP_SIGNAL_NAME;
                        }
                    }

                    writer.WriteElementString("SignalName", condition.TriggerSignal.FullPath);

                    string baseTrace = string.Empty;
                    // The measurement manager has to be set beforehand, because this line
                    // dereferences it without a check.
                    IMeasurement measurement = measurementManager.GetMeasurementByID(condition.TriggerSignal.MeasurementID);
                    if (measurement != null)
                    {
                        baseTrace = measurement.BaseTracePath;
                    }
                    // An empty RTPath is written when the signal's measurement is unknown; loading
                    // then falls back to the first simulation measurement.
                    writer.WriteElementString("RTPath", baseTrace);
                    // end Condition
                    writer.WriteEndElement();
                }
                // end TriggerConditions
                writer.WriteEndElement();
                // end TriggerRule
                writer.WriteEndElement();
                writer.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method deserializes a trigger into the provided ITriggerRule.
        /// </summary>
        /// <param name="triggerRule">The trigger rule to be filled by the trigger deserialization.</param>
        /// <returns>True if the trigger is deserialized successfully; otherwise, false.</returns>
        public bool DeserializeTrigger(ITriggerRule triggerRule)
        {
            bool loadedCorrectly = false;

            if (triggerRule != null && measurementManager != null && serializationHelper != null)
            {
                // Existing conditions are discarded before the file is checked, so a failed load
                // leaves the rule with no conditions.
                triggerRule.TriggerConditions = new List<ITriggerCondition>();

                // Every type other than StartTrigger is treated as a stop trigger here.
                FileTypes triggerFileType = triggerRule.Type == TriggerType.StartTrigger ? FileTypes.StartTrigger : FileTypes.StopTrigger;

                // Generate Absolute Path to Trigger File
                String path = serializationHelper.GenerateAbsoluteFilePath(triggerFileType, triggerRule.Name, null, ScopeType.Session);

                if (File.Exists(path))
                {
                    XmlDocument xmlDocument = serializationHelper.CheckXMLWithXSD(path, "Trigger.xsd");
                    // Both checks are needed because a document is still returned when schema
                    // validation failed.
                    if (serializationHelper.WasXSDCheckOk && xmlDocument != null)
                    {
                        // This flag turns false when any condition fails to load, and stays false.
                        bool loadCorrectly = true;

                        // Read by xml doc into TriggerRule
                        foreach (XmlNode node in xmlDocument.ChildNodes[1].ChildNodes)
                        {
                            if (node.Name == "Header")
                            {
                                // The return value reflects only the header, so condition failures
                                // do not change the result.
                                loadedCorrectly = DeserializeTriggerRuleHeader(node, triggerRule);
                            }
                            else if (node.Name == "TriggerConditions")
                            {
                                foreach (XmlNode xmlNodeElement in node.ChildNodes)
                                {
                                    TriggerCondition triggerCondition = this.LoadTriggerCondition(xmlNodeElement, out bool conditionLoaded);
                                    loadCorrectly &= conditionLoaded;
                                    // A node that does not have exactly seven children produces
                                    // null, and that null is still added.
                                    triggerRule.AddTriggerCondition(triggerCondition);
                                }
                            }
                        }
                        // Can occur A dummy signal is used, because original signal could not be found.
                        if (!loadCorrectly)
                        {
                            this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION(triggerRule.Name));
                        }
                    }
                    else
                    {
                        // Obviously a xml file which don't match to defined trigger Structure
                        // It this the right folder, but incompatible format.
                        this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(path));
                    }
                }
                else
                {
                    this.messageWrapper.Submit(new IDS_FILE_NOT_FOUND(path));
                }
            }
            // Can be false - Success on load all Conditions or header informations
            return loadedCorrectly;
        }

        /// <summary>
        /// This method deserializes the trigger type from a XML file at the specified absolute path.
        /// </summary>
        /// <param name="absolutePath">The absolute path of the XML file.</param>
        /// <returns>The deserialized trigger type. Returns TriggerType.StartTrigger if the deserialization fails or the trigger type is unknown.</returns>
        public TriggerType DeserializeTriggerType(string absolutePath)
        {
            // if to open is a missing
            TriggerType retValue = TriggerType.StartTrigger;
            // success
            bool loadedCorrectly = false;

            try
            {
                // While the type is being probed, messages are shown as tooltips instead of
                // message boxes; the finally block restores the display mode.
                messageWrapper.MessageDisplayType = MessageDisplayType.NeverMsgBoxDisplayMessageAsTooltip;

                // The rule starts as a start trigger, so that default is returned whenever the
                // header cannot be read.
                ITriggerRule triggerRule = new TriggerRule(TriggerType.StartTrigger, this.triggerEditControl, this.messageWrapper, measurementManager, projectManagerAdapter);

                if (serializationHelper != null)
                {
                    if (File.Exists(absolutePath))
                    {
                        XmlDocument xmlDocument = serializationHelper.CheckXMLWithXSD(absolutePath, "Trigger.xsd");
                        // Unlike DeserializeTrigger, only null is checked here, so a document that
                        // failed schema validation is still read for its type.
                        if (xmlDocument != null)
                        {
                            foreach (XmlNode node in xmlDocument.ChildNodes[1].ChildNodes)
                            {
                                if (node.Name == "Header")
                                {
                                    loadedCorrectly = this.DeserializeTriggerRuleHeader(node, triggerRule);
                                }
                            }
                            // Can occur A dummy signal is used, because original signal could not be found.
                            if (!loadedCorrectly)
                            {
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION(triggerRule.Name));
                            }
                        }
                        else
                        {
                            // Obviously a xml file which don't match to defined trigger Structure
                            // It this the right folder, but incompatible format.
                            this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(absolutePath));
                        }
                    }
                    else
                    {
                        this.messageWrapper.Submit(new IDS_FILE_NOT_FOUND(absolutePath));
                    }
                }

                // leading by default value TriggerType.StartTrigger
                if (triggerRule != null)
                {
                    retValue = triggerRule.Type;
                }
            }
            catch (Exception ex)
            {
                // TargetSite can be null, which would throw here inside the catch block.
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite.ToString(), ex.Message));
            }
            finally
            {
                messageWrapper.ResetMessageDisplayType();
            }
            return retValue;
        }

        /// <summary>
        /// Method to clear resources explicitly
        /// </summary>
        public void Dispose()
        {
            // References are dropped after disposal, and later calls throw on null members.
            serializationHelper = null;
            measurementManager = null;
            triggerEditControl = null;
            messageWrapper = null;
            projectManagerAdapter = null;
        }

        #endregion

        /// <summary>
        /// Create signal based on its text representation
        /// </summary>
        /// <param name="rtPath">rt path</param>
        /// <param name="signalFullPath">signal path</param>
        /// <param name="success">
        /// Support mark the found signal as used, by passing the "automatically" created signal.
        /// Creation is necessary because the xsd don't force set values on all nodes.
        /// </param>
        /// <returns>trigger operand item</returns>
        private ISignal GetSignalOrCreateDummy(String rtPath, String signalFullPath, out bool success)
        {
            // A signal that is not found but is named as the start or stop signal still counts as
            // success. Any other name that is missing is reported and fails.
            success = true;

            // Search for a signal in the measurement manager, which is based on its text representation
            ISignal retValue = measurementManager.GetSignal(rtPath, signalFullPath);
            if (retValue == null)
            {
                // the support method mark the signal as used only the start and the stop signal are accepted
                // creation rifuled, message into load trigger method added
                retValue = new Signal(Properties.Resources.IDS_TXT_START_SIGNAL_NAME, Guid.Empty);
                retValue.FullPath = Properties.Resources.IDS_TXT_START_SIGNAL_NAME;

                if (signalFullPath != Properties.Resources.IDS_TXT_START_SIGNAL_NAME && signalFullPath != Properties.Resources.IDS_TXT_STOP_SIGNAL_NAME)
                {
                    this.messageWrapper.Submit(new IDS_TRIGGER_MISSING_SIGNAL(signalFullPath));
                    success = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Method to deserialize a trigger rule header from an XML node and populate a trigger rule object with the deserialized data.
        /// </summary>
        /// <param name="headerBaseNode">The XML node representing the trigger rule header.</param>
        /// <param name="triggerRule">The trigger rule object to populate with deserialized data.</param>
        /// <returns>True if the deserialization is successful; otherwise, false.</returns>
        private bool DeserializeTriggerRuleHeader(XmlNode headerBaseNode, ITriggerRule triggerRule)
        {
            bool error = false;

            if (triggerRule != null && headerBaseNode != null)
            {
                foreach (XmlNode xmlNodeElement in headerBaseNode)
                {
                    // Unknown header elements are skipped without raising an error.
                    switch (xmlNodeElement.Name)
                    {
                        case "Version":
                            triggerRule.VersionOfDocument = xmlNodeElement.InnerText;
                            break;
                        case "TriggerType":
                            if (xmlNodeElement.InnerText == nameof(TriggerType.StartTrigger))
                            {
                                triggerRule.Type = TriggerType.StartTrigger;
                            }
                            else if (xmlNodeElement.InnerText == nameof(TriggerType.StopTrigger))
                            {
                                triggerRule.Type = TriggerType.StopTrigger;
                            }
                            else
                            {
                                // Problem parsing
                                error = true;
                            }
                            break;
                        case "TriggerState":
                            if (xmlNodeElement.InnerText == nameof(EnableTriggerState.TriggerEnabled))
                            {
                                triggerRule.IsTriggerEnabled = EnableTriggerState.TriggerEnabled;
                            }
                            else if (xmlNodeElement.InnerText == nameof(EnableTriggerState.TriggerDisabled))
                            {
                                triggerRule.IsTriggerEnabled = EnableTriggerState.TriggerDisabled;
                            }
                            else
                            {

                                // Problem parsing
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("TriggerState"));
                                error = true;
                            }
                            break;
                        case "ModifiedDate":
                            DateTime modDate = new DateTime();
                            if (DateTime.TryParse(xmlNodeElement.InnerText, out modDate))
                            {
                                triggerRule.ModifiedDate = modDate;
                            }
                            else
                            {
                                // Problem parsing
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("ModifiedDate"));
                                error = true;
                            }
                            break;
                        case "CreationDate":
                            DateTime creDate = new DateTime();
                            if (DateTime.TryParse(xmlNodeElement.InnerText, out creDate))
                            {
                                triggerRule.CreationDate = creDate;
                            }
                            else
                            {
                                // Problem parsing
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("CreationDate"));
                                error = true;
                            }
                            break;
                        case "Author":
                            // InnerText is never null for an element, so this branch never takes
                            // the error path.
                            if (xmlNodeElement.InnerText != null)
                            {
                                triggerRule.Author = xmlNodeElement.InnerText;
                            }
                            else
                            {
                                // Problem parsing
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("Author"));
                                error = true;
                            }
                            break;
                        case "Comment":
                            if (xmlNodeElement.InnerText != null)
                            {
                                triggerRule.Comment = xmlNodeElement.InnerText;
                            }
                            else
                            {
                                // Problem parsing
                                this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("Comment"));
                                error = true;
                            }
                            break;
                    }
                }
            }
            return (!error);
        }

        /// <summary>
        /// This method loads a trigger condition from an XML node and returns a new instance of the TriggerCondition class.
        /// </summary>
        /// <param name="xmlNodeWhichHasToLoad">The XML node containing the trigger condition to be loaded.</param>
        /// <param name="success">The output parameter that saves information about the successful parsing of the node.</param>
        /// <returns>A new instance of the TriggerCondition class.</returns>
        private TriggerCondition LoadTriggerCondition(XmlNode xmlNodeWhichHasToLoad, out bool success)
        {
            // block triggers operator items are defined in resource files
            success = true;

            if (xmlNodeWhichHasToLoad != null)
            {
                // Add trigger operand items to trigger BlockPrentation;
                List<ITriggerOperandItem> blockPresentations = new List<ITriggerOperandItem>();
                blockPresentations.Add(new TriggerOperandItem(TriggerOperand.NegativeEdge, Properties.Resources.IDS_TRIGGER_OPERAND_ITEM_NEG_EDGE));
                blockPresentations.Add(new TriggerOperandItem(TriggerOperand.PositiveEdge, Properties.Resources.IDS_TRIGGER_OPERAND_ITEM_POS_EDGE));

                double timeValue = 0;
                double signalValue = 0;
                double delayValue = 0;

                ConditionType conditionType = ConditionType.Start;

                // Default Value in case the Blockpresentation cannot be found
                ITriggerOperandItem triggerOperandOperation = new TriggerOperandItem(TriggerOperand.NegativeEdge, Properties.Resources.IDS_TRIGGER_OPERAND_ITEM_NEG_EDGE);

                // Exactly seven children are required, matching the seven elements the serializer
                // writes per condition. Any other count yields null with success false.
                if (xmlNodeWhichHasToLoad.ChildNodes.Count == 7)
                {
                    String signalName = string.Empty;
                    String rtPath = string.Empty;
                    // default value no problem should happen

                    foreach (XmlNode xmlNodeElement in xmlNodeWhichHasToLoad.ChildNodes)
                    {
                        switch (xmlNodeElement.Name)
                        {
                            case "ConditionType":
                                if (xmlNodeElement.InnerText == nameof(ConditionType.Stop))
                                {
                                    conditionType = ConditionType.TimeInterval;
                                }
                                else if (xmlNodeElement.InnerText == nameof(ConditionType.Start))
                                {
                                    conditionType = ConditionType.Signal;
                                }
                                else
                                {
                                    if (this.messageWrapper != null)
                                    {
                                        this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("ConditionType"));
                                    }

                                    // if the trigger condition type is not properly parsed
                                    // set the parsing as not successful
                                    success = false;
                                }
                                break;
                            case "TimeValue":
                                if (!Double.TryParse(xmlNodeElement.InnerText, out timeValue))
                                {
                                    if (this.messageWrapper != null)
                                    {
                                        this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("TimeValue"));
                                    }

                                    // if the time value is not properly parsed
                                    // set the parsing as not successful
                                    success = false;
                                }
                                break;
                            case "SignalValue":
                                if (!Double.TryParse(xmlNodeElement.InnerText, out signalValue))
                                {
                                    if (this.messageWrapper != null)
                                    {
                                        this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("SignalValue"));
                                    }

                                    // if the signal value is not properly parsed
                                    // set the parsing as not successful
                                    success = false;
                                }
                                break;
                            case "DelayValue":
                                if (!Double.TryParse(xmlNodeElement.InnerText, out delayValue))
                                {
                                    if (this.messageWrapper != null)
                                    {
                                        this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("DelayValue"));
                                    }

                                    // if the delay value is not properly parsed
                                    // set the parsing as not successful
                                    success = false;
                                }
                                break;
                            case "TriggerOperandItem":
                                if (xmlNodeElement.InnerText == nameof(TriggerOperand.NegativeEdge))
                                {
                                    triggerOperandOperation = blockPresentations[0];
                                }
                                else if (xmlNodeElement.InnerText == nameof(TriggerOperand.PositiveEdge))
                                {
                                    triggerOperandOperation = blockPresentations[1];
                                }
                                else
                                {
                                    // Default NegativeEdge trigger operator item initialized during defining variable
                                    if (this.messageWrapper != null)
                                    {
                                        this.messageWrapper.Submit(new IDS_FAIL_TO_PARSE_TRIGGER_CONDITION_NODE("TriggerOperandItem"));
                                    }

                                    // if the trigger operand item is not properly parsed
                                    // set the parsing as not successful
                                    success = false;
                                }
                                break;
                            case "SignalName":
                                // A blank signal name stays empty, and the signal lookup then
                                // falls back to the dummy.
                                if (xmlNodeElement.InnerText.Trim() != string.Empty)
                                {
                                    signalName = xmlNodeElement.InnerText;
                                }
                                break;
                            case "RTPath":
                                if (xmlNodeElement.InnerText.Trim() != string.Empty)
                                {
                                    rtPath = xmlNodeElement.InnerText;
                                }
                                else
                                {
                                    // A blank RTPath takes the base trace path of the first
                                    // simulation measurement, if there is one.
                                    IMeasurement measurementCandidate = measurementManager.SimulationMeasurements.FirstOrDefault();
                                    if (measurementCandidate != null)
                                    {
                                        rtPath = measurementCandidate.BaseTracePath;
                                    }
                                }
                                break;
                        }
                    }

                    // success has also inside of function around loading the start signal on initial condition
                    ISignal trigSignal = GetSignalOrCreateDummy(rtPath, signalName, out bool loadCorrectly);
                    // if an error has happen during the signal analyzing
                    // loadCorrectly is set to false
                    success = success && loadCorrectly;

                    // The arguments are passed as delay, signal, time, in that order, to the
                    // TriggerCondition constructor.
                    return new TriggerCondition(trigSignal, triggerOperandOperation, delayValue, signalValue, timeValue, conditionType, measurementManager);
                }
                else
                {
                    success = false;
                }
            }
            return null;
        }
    }
}
