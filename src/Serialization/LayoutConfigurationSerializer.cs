/*
 * Reads and writes a layout configuration XML document whose root holds Header, DataRecording,
 * Measurements, Layouts and TriggerRules sections. The instance loader validates the file against
 * LayoutConfiguration.xsd through the injected serialization helper and copies header and
 * data-recording values onto the supplied configuration object. It also asks the configuration
 * manager's sub-managers to activate each named layout, measurement and start or stop trigger
 * rule, and turns activation failures into a question to the user. The writer emits the same
 * sections in the same order, taking names from the configuration's managers, so its output is
 * what the loader reads back. A static deprecated overload builds its own helper objects, resolves
 * relative file names, and returns an info object holding deserialized layouts, captures and
 * trigger file paths instead of activating anything.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using torneTec.Common.MessageHandler;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ModelDesk.PlotManagerMessages;

namespace torneTec.ModelDesk.PlotManager.Serialization
{
    using Messages;

    public partial class LayoutConfigurationSerializer : ILayoutConfigurationSerializer, IDisposable
    {
        #region constructors, fields
        /// <summary>
        /// Receives every diagnostic and the load-error question. The instance load switches its
        /// display type and restores it in its finally block; Dispose sets it to null.
        /// </summary>
        private IMessageWrapperExt messageWrapper = null;

        /// <summary>
        /// Performs the XSD validation. Its WasXSDCheckOk flag is read by both CheckXMLWithXSD and
        /// XSDCheckOK, so it reflects whichever check ran last.
        /// </summary>
        private ISerializationHelper serializationHelper = null;
        /// <summary>
        /// Supplies the LayoutManager, MeasurementManager and TriggerManager that the instance load
        /// asks to activate each named item. Any of these may be null, in which case entries of
        /// that kind are skipped without error.
        /// </summary>
        private ILayoutConfigurationManager layoutConfigurationManager = null;

        /// <summary>
        /// Only stores the references; nothing is validated here. A null configuration manager or
        /// project manager adapter makes DeserializeLayoutConfiguration return false without doing
        /// any work, and a null serialization helper makes CheckXMLWithXSD fail.
        /// </summary>
        public LayoutConfigurationSerializer(IMessageWrapperExt messageWrapper,
            ISerializationHelper serializationHelper,
            IMDLDProjectManagerAdapter mdldProjectManagerAdapter,
            ILayoutConfigurationManager layoutConfigurationManager)
        {
            this.messageWrapper = messageWrapper;
            this.serializationHelper = serializationHelper;
            this.projectManagerAdapter = mdldProjectManagerAdapter;
            this.layoutConfigurationManager = layoutConfigurationManager;
        }
        #endregion constructors, fields

        #region ILayoutConfigurationSerializer members

        /// <summary>
        /// Passes through the helper's flag from its most recent validation, so it is only
        /// meaningful after CheckXMLWithXSD or a load has run.
        /// </summary>
        public bool XSDCheckOK
        {
            get
            {
                return this.serializationHelper.WasXSDCheckOk;
            }
        }

        /// <summary>
        /// Returns true when the whole file was read without an exception and every activation
        /// succeeded, or when activation errors occurred and the user answered Yes. Properties set
        /// before a failure stay set on layoutConfiguration, and items activated before a failure
        /// stay activated.
        /// </summary>
        public bool DeserializeLayoutConfiguration(string xmlFileName, ILayoutConfiguration layoutConfiguration)
        {
            bool result = false;
            bool bInputsPresent = false;
            bool bErrorOccurred = false;
            bool bStartApplicationIfLoadingFails = true;

            // A failed check skips reading and messaging entirely, so the caller only sees false;
            // the error prompt below is also skipped because no activation ran.
            if (!string.IsNullOrEmpty(xmlFileName) && layoutConfiguration != null && this.projectManagerAdapter != null && this.layoutConfigurationManager != null)
            {
                bInputsPresent = true;
            }

            if (bInputsPresent)
            {
                try
                {
                    // Suppresses dialogs while the file is processed; the finally block restores
                    // the mode even when an exception escapes.
                    this.messageWrapper.MessageDisplayType = MessageDisplayType.NoDialogsDuringSerialization;
                    // A name made only of whitespace passes the earlier check but is reported here
                    // as file not found.
                    if (xmlFileName.Trim() != String.Empty)
                    {
                        // The wrapper's Name later becomes the configuration's name once the file
                        // has been read completely.
                        IFileInfoWrapper fileInfo = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<IFileInfoWrapperFactory>().Create(xmlFileName);
                        if (fileInfo.Exists)
                        {
                            XmlDocument xmlDocument;
                            // A failed XSD check and a missing document both end in
                            // IDS_CONSISTENCY_ERROR, with result left false.
                            if(CheckXMLWithXSD(xmlFileName, out xmlDocument))
                            {
                                if (xmlDocument != null)
                                {
                                    try
                                    {
                                        // Index 1 is taken as the root element, the node that
                                        // follows the XML declaration. With only one top-level
                                        // node the indexer yields null, and the else branch
                                        // reports a consistency error.
                                        XmlNode xmlRoot = xmlDocument.ChildNodes[1];
                                        if (xmlRoot != null)
                                        {
                                            // The root's children are the sections (Header,
                                            // DataRecording, Measurements, Layouts, TriggerRules).
                                            // Their children are the items handled below; the
                                            // trigger rule lists are walked one level deeper.
                                            foreach (XmlNode node in xmlRoot.ChildNodes)
                                            {
                                                // iterate on root childs
                                                foreach (XmlNode childNode in node.ChildNodes)
                                                {
                                                    // InnerText joins the text of all descendants, so
                                                    // for a StartTriggerRules element it is every rule
                                                    // name run together; the emptiness test below skips
                                                    // a rule list only when all its rules are empty.
                                                    string innerText = childNode.InnerText;
                                                    // These three header fields are assigned even when
                                                    // empty, so a blank Author or Comment in the file
                                                    // clears whatever value the configuration held
                                                    // before.
                                                    switch (childNode.Name)
                                                    {
                                                        case "Version":
                                                            layoutConfiguration.VersionOfDocument = string.IsNullOrEmpty(innerText) ? string.Empty : innerText;
                                                            break;
                                                        case "Author":
                                                            layoutConfiguration.Author = string.IsNullOrEmpty(innerText) ? string.Empty : innerText;
                                                            break;
                                                        case "Comment":
                                                            layoutConfiguration.Comment = string.IsNullOrEmpty(innerText) ? string.Empty : innerText;
                                                            break;
                                                    }
                                                    // Every remaining field is left untouched when its
                                                    // element is empty, so an empty Layout or
                                                    // Measurement element activates nothing.
                                                    if (!string.IsNullOrEmpty(innerText))
                                                    {
                                                        switch (childNode.Name)
                                                        {
                                                            case "CreationDate":
                                                                DateTime creationDate = default(DateTime);
                                                                // Parsed under the current culture, as is the
                                                                // DateTime.ToString call in
                                                                // SerializeLayoutConfiguration, so the text
                                                                // round-trips when both run under the same culture.
                                                                // On failure, continue moves on to the next element
                                                                // and the old date stays.
                                                                if(!DateTime.TryParse(innerText, out creationDate))
                                                                {
                                                                    continue;
                                                                }
                                                                layoutConfiguration.CreatedDate = creationDate;
                                                                break;

                                                            // Same handling as CreationDate: an unparsable value
                                                            // is skipped and LastModifiedDate keeps its previous
                                                            // value.
                                                            case "ModifiedDate":
                                                                DateTime modifiedDate = default(DateTime);
                                                                if(!DateTime.TryParse(innerText, out modifiedDate))
                                                                {
                                                                    continue;
                                                                }
                                                                layoutConfiguration.LastModifiedDate = modifiedDate;
                                                                break;

                                                            case "Layout":
                                                                if (this.layoutConfigurationManager.LayoutManager != null)
                                                                {
                                                                    // The |= makes the flag sticky: one failed
                                                                    // activation is enough to raise the load-error
                                                                    // question, while the remaining entries are still
                                                                    // processed. For example, layouts A ok, B failed, C
                                                                    // ok leaves the flag true.
                                                                    bErrorOccurred |= !this.layoutConfigurationManager.LayoutManager.ActivateLayout(innerText);
                                                                }
                                                                break;

                                                            case "Measurement":
                                                                if (this.layoutConfigurationManager.MeasurementManager != null)
                                                                {
                                                                    // The text is the measurement name as
                                                                    // SerializeLayoutConfiguration wrote it from
                                                                    // IMeasurement.Name; a failed activation sets the
                                                                    // error flag but loading goes on.
                                                                    bErrorOccurred |= !this.layoutConfigurationManager.MeasurementManager.ActivateRecordedMeasurement(innerText);
                                                                }
                                                                break;

                                                            // StartTriggerRules sits inside TriggerRules and
                                                            // holds one TriggerRule element per rule.
                                                            case "StartTriggerRules":
                                                                if (this.layoutConfigurationManager.TriggerManager != null)
                                                                {
                                                                    // Each rule node is activated separately, including
                                                                    // ones whose own text is empty, as long as at least
                                                                    // one rule in the list has text.
                                                                    foreach (XmlNode ruleNode in childNode.ChildNodes)
                                                                    {
                                                                        bErrorOccurred |= !this.layoutConfigurationManager.TriggerManager.ActivateTrigger(ruleNode.InnerText, TriggerType.TriggerOnStart);
                                                                    }
                                                                }
                                                                break;

                                                            case "StopTriggerRules":
                                                                if (this.layoutConfigurationManager.TriggerManager != null)
                                                                {
                                                                    foreach (XmlNode ruleNode in childNode.ChildNodes)
                                                                    {
                                                                        // Mirrors the start rules but registers each rule
                                                                        // with TriggerType.TriggerOnStop.
                                                                        bErrorOccurred |= !this.layoutConfigurationManager.TriggerManager.ActivateTrigger(ruleNode.InnerText, TriggerType.TriggerOnStop);
                                                                    }
                                                                }
                                                                break;

                                                            case "Downsampling":
                                                                // Int32.Parse throws on text such as "12a" or
                                                                // "3000000000". The inner catch turns that into an
                                                                // internal exception plus a consistency error, and
                                                                // the elements after it are not read.
                                                                layoutConfiguration.Downsampling = System.Int32.Parse(innerText);
                                                                break;

                                                            case "SignalBufferSize":
                                                                // Same parsing rule as Downsampling; a value outside
                                                                // the Int32 range stops the rest of the load.
                                                                layoutConfiguration.SignalBufferSize = System.Int32.Parse(innerText);
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            // Set only after the whole tree was walked, so a
                                            // configuration whose load threw keeps its old name.
                                            layoutConfiguration.Name = fileInfo.Name;
                                            result = true;
                                        }
                                        else
                                        {
                                            // Reached when the document has no second top-level
                                            // node.
                                            this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(xmlFileName));
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        // Reports the exception details and then the consistency
                                        // error, leaving result false. Exceptions caught here do
                                        // not reach the outer catch.
                                        this.messageWrapper.Submit(
                                            new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                                        this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(xmlFileName));
                                    }
                                }
                                else
                                {
                                    this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(xmlFileName));
                                }
                            }
                            else
                            {
                                this.messageWrapper.Submit(new IDS_CONSISTENCY_ERROR(xmlFileName));
                            }
                        }
                        else
                        {
                            // The file does not exist, so no validation or parsing is attempted.
                            this.messageWrapper.Submit(
                                new IDS_FILE_NOT_FOUND(xmlFileName));
                        }
                    }
                    else
                    {
                        // Reached for a whitespace-only file name.
                        this.messageWrapper.Submit(
                            new IDS_FILE_NOT_FOUND(xmlFileName));
                    }
                }
                catch (System.Exception e)
                {
                    // Catches failures outside the parsing block, such as from the file-info
                    // factory or the validation step; result stays false.
                    this.messageWrapper.Submit(
                        new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                }
                finally
                {
                    // Restores the display mode before the error prompt below, so that prompt is
                    // submitted under the normal mode rather than the no-dialog mode.
                    this.messageWrapper.ResetMessageDisplayType();
                }
            }

            // Only activation failures set this flag. Parse errors or file errors alone never
            // reach the prompt; they return false with only their own messages.
            if (bErrorOccurred)
            {
                // With this local at its initial true, the user is asked whether to continue
                // despite the activation errors.
                if (bStartApplicationIfLoadingFails)
                {
                    // Submit returns the user's answer as an object; it is cast to
                    // DialogResultCode, and only Yes makes the load succeed. The answer replaces
                    // result, so one failed layout followed by a bad Downsampling value still
                    // returns true on Yes.
                    object dialogResult = this.messageWrapper.Submit(
                        new IDS_CONFIGURATION_ERRORS_DURING_LOAD(System.IO.Path.GetFileName(xmlFileName)));

                    result = DialogResultCode.Yes == (DialogResultCode)dialogResult;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// The schema file name is fixed, and the return value is the helper's own pass flag rather
        /// than a test of the document. With no helper present, the document is null and the method
        /// returns false.
        /// </summary>
        public bool CheckXMLWithXSD(string xmlFileName, out XmlDocument doc)
        {
            if (this.serializationHelper != null)
            {
                doc = this.serializationHelper.CheckXMLWithXSD(xmlFileName, "LayoutConfiguration.xsd");
                return this.serializationHelper.WasXSDCheckOk;
            }

            doc = null;
            return false;
        }

        /// <summary>
        /// Returns false without writing when the target exists and overwriting is not allowed, or
        /// when the configuration has no name. Otherwise every section is written, even if empty,
        /// and true is returned.
        /// </summary>
        public bool SerializeLayoutConfiguration(ILayoutConfiguration layoutConfiguration, string filePathWithName, bool allowOverwrite)
        {
            bool result = false;

            // Checked before anything else, so a refused overwrite creates neither a directory nor
            // a file.
            if(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<IFileWrapperHolder>().Instance.Exists(filePathWithName) && !allowOverwrite)
            {
                return false;
            }

            IFileInfoWrapper fileInfo = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<IFileInfoWrapperFactory>().Create(filePathWithName);

            // The directory is created before the Name check, so a configuration with a null name
            // can still leave an empty directory behind.
            if (!fileInfo.DirectoryExists)
            {
                fileInfo.CreateDirectory();
            }

            // Name itself is not written to the file; on load it is replaced by the file's name.
            if (layoutConfiguration.Name != null)
            {
                //setup the XML writer
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                IXmlWriterWrapper xmlWriter = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<IXmlWriterWrapperFactory>().Create(filePathWithName ,xmlSettings);

                //write the file
                xmlWriter.WriteStartElement("LayoutConfiguration");

                // Header
                xmlWriter.WriteStartElement("Header");
                xmlWriter.WriteElementString("Version", layoutConfiguration.VersionOfDocument);
                // DateTime.ToString with no format uses the current culture's general pattern,
                // which the loader reads back with DateTime.TryParse.
                xmlWriter.WriteElementString("CreationDate", layoutConfiguration.CreatedDate.ToString());
                xmlWriter.WriteElementString("ModifiedDate", layoutConfiguration.LastModifiedDate.ToString());
                // A null Author or Comment is replaced on the passed-in configuration object
                // itself, not just in the output, so saving changes those properties to empty
                // strings.
                if (layoutConfiguration.Author == null)
                {
                    layoutConfiguration.Author = "";
                }
                xmlWriter.WriteElementString("Author", layoutConfiguration.Author);
                if (layoutConfiguration.Comment == null)
                {
                    layoutConfiguration.Comment = "";
                }
                xmlWriter.WriteElementString("Comment", layoutConfiguration.Comment);
                xmlWriter.WriteEndElement();

                // dataRecording
                xmlWriter.WriteStartElement("DataRecording");
                // Written as plain Int32 text so the loader's Int32.Parse can read it back.
                xmlWriter.WriteElementString("Downsampling", layoutConfiguration.Downsampling.ToString());
                xmlWriter.WriteElementString("SignalBufferSize", layoutConfiguration.SignalBufferSize.ToString());
                xmlWriter.WriteEndElement();

                // Measurements
                xmlWriter.WriteStartElement("Measurements");
                // Stays null when there is no measurement manager, which leaves an empty
                // Measurements element.
                IList<IMeasurement> measurements = null;
                if (layoutConfiguration.MeasurementManager != null)
                {
                    measurements = layoutConfiguration.MeasurementManager.MeasurementDocuments;
                }

                if (measurements != null)
                {
                    foreach (IMeasurement meas in measurements)
                    {
                        // Only MAT measurements with a non-blank name are written. Others, such as
                        // one named "  ", are dropped and are not reactivated on load.
                        if (meas.MeasurementType == MeasurementType.MeasurementType_MAT &&
                            meas.Name != null && meas.Name.Trim() != String.Empty)
                        {
                            xmlWriter.WriteElementString("Measurement", meas.Name);
                        }
                    }
                }

                xmlWriter.WriteEndElement();

                // Layouts
                xmlWriter.WriteStartElement("Layouts");
                if (layoutConfiguration.LayoutManager?.LayoutDocuments != null)
                {
                    foreach (ILayout layoutDocument in layoutConfiguration.LayoutManager?.LayoutDocuments)
                    {
                        // The layout's FileName is stored, and the loader passes this text to
                        // ActivateLayout.
                        xmlWriter.WriteElementString("Layout", layoutDocument.FileName);
                    }
                }

                xmlWriter.WriteEndElement();

                // Trigger rules
                xmlWriter.WriteStartElement("TriggerRules");

                xmlWriter.WriteStartElement("StartTriggerRules");
                // The ?. makes a missing trigger manager behave like an empty list, so an empty
                // StartTriggerRules element is still written.
                if (layoutConfiguration.TriggerManager?.StartTriggerRules != null)
                {
                    foreach (ITriggerRule rule in layoutConfiguration.TriggerManager.StartTriggerRules)
                    {
                        // Rules without a name are skipped. An empty-string name is still written,
                        // giving an empty TriggerRule element.
                        if (rule.Name != null)
                        {
                            xmlWriter.WriteElementString("TriggerRule", rule.Name);
                        }
                    }
                }
                xmlWriter.WriteEndElement();

                // Same pattern as the start rules, producing the StopTriggerRules list that the
                // loader activates with TriggerOnStop.
                xmlWriter.WriteStartElement("StopTriggerRules");
                if (layoutConfiguration.TriggerManager?.StopTriggerRules != null)
                {
                    foreach (ITriggerRule rule in layoutConfiguration.TriggerManager.StopTriggerRules)
                    {
                        if (rule.Name != null)
                        {
                            xmlWriter.WriteElementString("TriggerRule", rule.Name);
                        }
                    }
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                result = true;

                // Reached only when every write above succeeded.
                xmlWriter.Close();
            }

            return result;
        }

        /// <summary>
        /// Drops the references only; nothing is closed. Afterwards DeserializeLayoutConfiguration
        /// returns false at its input check, and CheckXMLWithXSD returns false with a null
        /// document.
        /// </summary>
        public void Dispose()
        {
            this.messageWrapper = null;
            this.serializationHelper = null;
            this.projectManagerAdapter = null;
            this.layoutConfigurationManager = null;
        }

        #endregion ILayoutConfigurationSerializer members

        #region ILayoutConfigurationSerializer_Deprecated members

        /// <summary>
        /// Static counterpart that needs no injected services. It creates a MessageManager,
        /// migration manager, adapters and a SerializationHelper on each call, and deserializes
        /// items into a new info object instead of activating them. Exceptions inside the try are
        /// swallowed, so the returned object may be partly filled or empty.
        /// </summary>
        public static IDSConfigurationInfo DeserializeLayoutConfiguration(string xmlFileName, IMeasurementManager measurementManager)
        {
            ProjectSupport.ConfigurationInfoImpl result = new ProjectSupport.ConfigurationInfoImpl();

            // create all necessary objects
            IMessageWrapperExt messageWrapper = new MessageManager();
            // Sets the display type to the enum's default value rather than the no-dialog mode
            // used by the instance load.
            messageWrapper.MessageDisplayType = default(MessageDisplayType);
            Adapter.ProfileAdapter profileAdapter = new Adapter.ProfileAdapter();

            IMigrationManager migrationManager = new MigrationManager(messageWrapper);
            Adapter.MDLDProjectManagerAdapter projectManagerAdapter = new Adapter.MDLDProjectManagerAdapter(messageWrapper, migrationManager);
            Adapter.MDLDParametrizationAdapter parametrizationAdapter = new Adapter.MDLDParametrizationAdapter(messageWrapper);

            // Built from the locally created project manager and profile adapters. This one helper
            // resolves every relative path and runs the XSD check.
            ISerializationHelper serializationHelper = new SerializationHelper(projectManagerAdapter, profileAdapter);

            // assemble pathname to absolute, if just filename is given
            xmlFileName = serializationHelper.GenerateAbsoluteFilePath(FileTypes.FILE_LAYOUT_CONFIGURATION, xmlFileName, null, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.DataInput);

            // prepare deserialization
            try
            {
                if (xmlFileName.Trim() != String.Empty)
                {
                    // Its Name later becomes ConfigurationName.
                    FileInfo fileInfo = new FileInfo(xmlFileName);
                    if (fileInfo.Exists)
                    {
                        XmlDocument xmlDocument;
                        // check on XSD
                        xmlDocument = serializationHelper.CheckXMLWithXSD(xmlFileName, "LayoutConfiguration.xsd");
                        if (xmlDocument != null)
                        {
                            try
                            {
                                XmlNode xmlRoot = xmlDocument.ChildNodes[1];
                                if (xmlRoot != null)
                                {
                                    // process all child nodes
                                    foreach (XmlNode node in xmlRoot.ChildNodes)
                                    {
                                        // iterate on root childs
                                        foreach (XmlNode childNode in node.ChildNodes)
                                        {
                                            string innerText = childNode.InnerText;
                                            // check if node is not empty
                                            if (!String.IsNullOrEmpty(innerText))
                                            {
                                                switch (childNode.Name)
                                                {
                                                    // Header values are recognised but not stored;
                                                    // CreationDate and ModifiedDate match no case and
                                                    // are ignored as well.
                                                    case "Version":
                                                        break;

                                                    case "Comment":
                                                        break;

                                                    case "Author":
                                                        break;

                                                    case "Layout":
                                                        // get absolute path and then deserialize
                                                        string layoutFilename = serializationHelper.GenerateAbsoluteFilePath(FileTypes.FILE_LAYOUT, innerText, null, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.DataInput);
                                                        result.Layouts.Add(LayoutSerializer.Deserialize(layoutFilename, measurementManager, messageWrapper));
                                                        break;

                                                    case "Measurement":
                                                        CSMatIO.Types.MLStructure structure = null;
                                                        // The text is resolved to an absolute measurement
                                                        // path for reading, while the Measurement object is
                                                        // named with the unresolved text.
                                                        string measurementFileName = serializationHelper.GenerateAbsoluteFilePath(FileTypes.FILE_MEASUREMENT, innerText, null, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.DataInput);
                                                        IMeasurement measurement = new Measurements.Measurement(innerText, MeasurementType.MeasurementType_MAT, serializationHelper, messageWrapper);
                                                        MATFileSerializer matFileSerializer = new MATFileSerializer();
                                                        // Fills the measurement from the MAT file and hands
                                                        // back the raw structure through the out parameter;
                                                        // both go into the capture info added next.
                                                        matFileSerializer.Deserialize(measurementFileName, measurement, out structure);

                                                        IDSCaptureInfo captureInfo = new ProjectSupport.CaptureInfoImpl(measurement, structure);
                                                        result.Captures.Add(captureInfo);
                                                        break;

                                                    case "StartTriggerRules":
                                                        // One TriggerRule element per rule; if there are
                                                        // several, the last one wins.
                                                        foreach (XmlNode ruleNode in childNode.ChildNodes)
                                                        {
                                                            string startTriggerRulesFilename = serializationHelper.GenerateAbsoluteFilePath(FileTypes.FILE_TRIGGER_ON_START, ruleNode.InnerText, null, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.DataInput);
                                                            result.StartTrigger = new ProjectSupport.TriggerInfoOutputImpl(startTriggerRulesFilename);
                                                        }
                                                        break;

                                                    case "StopTriggerRules":
                                                        foreach (XmlNode ruleNode in childNode.ChildNodes)
                                                        {
                                                            // Same as the start rules but resolved as
                                                            // stop-trigger files; only the last rule's path is
                                                            // kept.
                                                            string stopTriggerRulesFilename = serializationHelper.GenerateAbsoluteFilePath(FileTypes.FILE_TRIGGER_ON_STOP, ruleNode.InnerText, null, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.DataInput);
                                                            result.StopTrigger = new ProjectSupport.TriggerInfoOutputImpl(stopTriggerRulesFilename);
                                                        }
                                                        break;

                                                    case "Downsampling":
                                                        // A non-numeric value throws into the inner catch,
                                                        // which ends the walk. Layouts and captures added
                                                        // earlier remain in the result, but
                                                        // ConfigurationName stays unset.
                                                        result.Downsampling = System.Int32.Parse(innerText);
                                                        break;

                                                    case "SignalBufferSize":
                                                        result.SignalBufferSize = System.Int32.Parse(innerText);
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    // Set only when the walk completes without an exception.
                                    result.ConfigurationName = fileInfo.Name;
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Returns whatever was collected, whether or not an exception was swallowed on the
            // way.
            return result;
        }

        #endregion ILayoutConfigurationSerializer_Deprecated members
    }
}
