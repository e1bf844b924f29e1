using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.PlotManager.Trigger
{
    /// <summary>
    /// Manages the start and stop trigger rules of one layout configuration: referencing them from
    /// the project pool, creating, opening, saving and closing them, and the temporary rules that
    /// another component adds for a single plotting run. A configuration references at most one
    /// rule of each kind, the one the Trigger editor shows and the acquisition evaluates; referencing
    /// another rule of the same kind replaces it.
    /// </summary>
    public class TriggerManager : ITriggerManager
    {
        #region Fields

        /// <summary>
        /// Trigger rules are stored as XML files with this extension, as the name checks of the
        /// create and file dialogs expect.
        /// </summary>
        private const string TriggerFileExtension = ".xml";

        private IMessageWrapperExt messageWrapper;
        private IMeasurementManager measurementManager;
        private ITriggerSerializer triggerSerializer;
        private IMDLDProjectManagerAdapter projectManagerAdapter;
        private ISerializationHelper serializationHelper;
        private TriggerEditControl triggerEditControl;
        private IRestrictedFileDialogProvider restrictedFileDialogProvider;
        private ILayoutConfigurationManager layoutConfigurationManager;

        /// <summary>
        /// The referenced start rule, null when the configuration has none.
        /// </summary>
        private TriggerRule startTriggerRule;

        /// <summary>
        /// The referenced stop rule, null when the configuration has none.
        /// </summary>
        private TriggerRule stopTriggerRule;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the trigger manager of a layout configuration.
        /// </summary>
        /// <param name="messageWrapper">Shows and writes the messages.</param>
        /// <param name="measurementManager">The measurements of the configuration; they hold the trigger signals.</param>
        /// <param name="triggerSerializer">Reads and writes the trigger rule files.</param>
        /// <param name="projectManagerAdapter">The host's project: pool files and navigator links.</param>
        /// <param name="serializationHelper">Builds the paths of the trigger rule files.</param>
        /// <param name="triggerEditControl">The Trigger editor tool window that shows the rules.</param>
        /// <param name="restrictedFileDialogProvider">The file dialogs restricted to the trigger pool folders.</param>
        /// <param name="dataAcquisitionManager">Not kept: the acquisition reports to this manager
        /// through <see cref="OnBeginnPlotting"/>, <see cref="TriggerStarted"/> and <see cref="TriggerStoped"/>.</param>
        /// <param name="layoutConfigurationManager">Gives the active configuration whose navigator node holds the links.</param>
        public TriggerManager(IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager, ITriggerSerializer triggerSerializer,
            IMDLDProjectManagerAdapter projectManagerAdapter, ISerializationHelper serializationHelper, TriggerEditControl triggerEditControl,
            IRestrictedFileDialogProvider restrictedFileDialogProvider, IDataAcquisitionManager dataAcquisitionManager,
            ILayoutConfigurationManager layoutConfigurationManager)
        {
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.triggerSerializer = triggerSerializer;
            this.projectManagerAdapter = projectManagerAdapter;
            this.serializationHelper = serializationHelper;
            this.triggerEditControl = triggerEditControl;
            this.restrictedFileDialogProvider = restrictedFileDialogProvider;
            this.layoutConfigurationManager = layoutConfigurationManager;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The start rule referenced by the configuration, or null.
        /// </summary>
        public ITriggerRule ActiveStartTriggerRule
        {
            get { return startTriggerRule; }
        }

        /// <summary>
        /// The stop rule referenced by the configuration, or null.
        /// </summary>
        public ITriggerRule ActiveStopTriggerRule
        {
            get { return stopTriggerRule; }
        }

        /// <summary>
        /// The start rules referenced by the configuration (none or one).
        /// </summary>
        public IEnumerable<ITriggerRule> StartTriggerRules
        {
            get { return RulesOf(startTriggerRule); }
        }

        /// <summary>
        /// The stop rules referenced by the configuration (none or one).
        /// </summary>
        public IEnumerable<ITriggerRule> StopTriggerRules
        {
            get { return RulesOf(stopTriggerRule); }
        }

        /// <summary>
        /// A start rule that another component adds for one plotting run; it is never saved or
        /// linked, and it applies only while no enabled start rule is referenced.
        /// </summary>
        public ITriggerRule TemporaryStartTriggerRule { get; set; }

        /// <summary>
        /// A stop rule that another component adds for one plotting run; it is never saved or
        /// linked, and it applies together with the referenced stop rule.
        /// </summary>
        public ITriggerRule TemporaryStopTriggerRule { get; set; }

        /// <summary>
        /// The signals that the open rules trigger on, each once.
        /// </summary>
        public List<ISignal> ConnectedSignals
        {
            get
            {
                List<ISignal> signals = new List<ISignal>();
                foreach (TriggerRule rule in ReferencedTriggerRules)
                {
                    if (rule.IsOpen)
                    {
                        // Time conditions have no signal of their own, only the placeholder.
                        signals.AddRange(rule.TriggerConditions
                            .Where(condition => condition != null && condition.ConditionType == ConditionType.Signal && condition.TriggerSignal != null)
                            .Select(condition => condition.TriggerSignal));
                    }
                }

                return new HashSet<ISignal>(signals).ToList();
            }
        }

        #endregion

        #region Trigger rule management

        /// <summary>
        /// Asks for the name, author and comment of a new rule, writes the rule file with a default
        /// time condition, adds it to the pool, references and opens it.
        /// </summary>
        /// <param name="triggerType">Start or stop rule.</param>
        public void NewTriggerRuleFromRestictedFileDialog(TriggerType triggerType)
        {
            if (layoutConfigurationManager.ActiveLayoutConfiguration == null)
            {
                return;
            }

            using (DescriptionDialog dialog = new DescriptionDialog(serializationHelper, projectManagerAdapter, messageWrapper, DescriptionDialogUsageType.CreateNew))
            {
                if (dialog.OpenDialog(GetFileType(triggerType)) == System.Windows.Forms.DialogResult.OK)
                {
                    // The dialog returns the name without its extension.
                    string fileName = dialog.FileName + TriggerFileExtension;

                    if (CreateTriggerRule(triggerType, fileName, dialog.Author, dialog.Description))
                    {
                        messageWrapper.Submit(new IDS_CREATED_NEW_FILE(GetUserType(triggerType), fileName));
                    }
                    else
                    {
                        messageWrapper.Submit(new IDS_CREATED_NEW_FILE_FAILED_WIRT_NAME(GetUserType(triggerType), fileName));
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user choose a rule file in the pool folder of the kind, then references and
        /// opens it.
        /// </summary>
        /// <param name="triggerType">Start or stop rule.</param>
        public void ActivateTriggerFromPool(TriggerType triggerType)
        {
            if (projectManagerAdapter != null)
            {
                string filePath = restrictedFileDialogProvider.OpenRestrictedFileDialog(GetFileType(triggerType));
                if (filePath != null)
                {
                    string fileName = Path.GetFileName(filePath);
                    if (projectManagerAdapter.IsFileInPoolMissing(fileName, GetFileType(triggerType)))
                    {
                        messageWrapper.Submit(new IDS_FILE_IS_MISSING_IN_POOL());
                        return;
                    }

                    if (ActivateTrigger(fileName, triggerType))
                    {
                        OpenTrigger(fileName, triggerType);
                    }
                }
            }
        }

        /// <summary>
        /// References a rule file of the pool in the active configuration: links it under the
        /// configuration's node of the kind and replaces the rule referenced so far. The rule is
        /// read from its file when it is opened.
        /// </summary>
        /// <param name="name">File name of the rule, with its extension.</param>
        /// <param name="triggerType">Start or stop rule.</param>
        /// <returns>True if the rule is referenced, also when it already was.</returns>
        public bool ActivateTrigger(string name, TriggerType triggerType)
        {
            ILayoutConfiguration configuration = layoutConfigurationManager.ActiveLayoutConfiguration;

            if (configuration != null && !string.IsNullOrEmpty(name))
            {
                if (FindTriggerRule(name, triggerType) != null)
                {
                    return true;
                }

                if (!File.Exists(GetAbsoluteFilePath(name, triggerType)))
                {
                    messageWrapper.Submit(new IDS_FILE_NOT_FOUND(name));
                    return false;
                }

                TriggerRule previousRule = GetTriggerRule(triggerType);
                if ((previousRule == null || RemoveReference(previousRule)) && AddSublink(name, triggerType))
                {
                    TriggerRule rule = new TriggerRule(triggerType, triggerEditControl, messageWrapper, measurementManager, projectManagerAdapter);
                    rule.Name = name;
                    // The default condition of the constructor marks the rule dirty, but nothing
                    // is changed yet: the file is read when the rule opens.
                    rule.IsTriggerRuleDirty = false;

                    SetTriggerRule(triggerType, rule);
                    configuration.IsDirty = true;
                    messageWrapper.Submit(new IDS_REFERENCE_SUCCESSFUL(GetUserType(triggerType), name));
                    return true;
                }
            }

            messageWrapper.Submit(new IDS_REFERENCE_FAILED(GetUserType(triggerType), name));
            return false;
        }

        /// <summary>
        /// Opens a referenced rule: reads it from its file and registers its trigger signal with its
        /// measurement. Rules open with their configuration, because their signals are resolved in
        /// the configuration's open measurements; the Trigger editor is refreshed either way.
        /// </summary>
        /// <param name="name">File name of the rule.</param>
        /// <param name="triggerType">Start or stop rule.</param>
        public void OpenTrigger(string name, TriggerType triggerType)
        {
            TriggerRule rule = FindTriggerRule(name, triggerType);
            ILayoutConfiguration configuration = layoutConfigurationManager.ActiveLayoutConfiguration;

            if (rule != null && !rule.IsOpen && configuration != null && configuration.IsOpen &&
                rule.Load(triggerSerializer)) // the serializer reports a missing or unreadable file itself
            {
                rule.Open();
                UpdateEditControl(triggerType);
                // Showing the rule writes the editor's values back into it; it still equals its file.
                rule.IsTriggerRuleDirty = false;
            }
            else
            {
                UpdateEditControl(triggerType);
            }
        }

        /// <summary>
        /// Closes every open rule: their trigger signals are taken from the measurements. Rules
        /// have no save question of their own; what is not saved (with the rule or the
        /// configuration) is dropped, and the next open reads the file again.
        /// </summary>
        /// <param name="options">How the configuration is closed; rules close the same way for every option.</param>
        /// <returns>True when all rules are closed.</returns>
        public bool CloseTrigger(CloseOptions options)
        {
            bool allClosed = true;

            foreach (TriggerRule rule in ReferencedTriggerRules)
            {
                if (rule.IsOpen)
                {
                    allClosed &= CloseTriggerRule(rule);
                }
            }

            return allClosed;
        }

        /// <summary>
        /// Writes an open rule to its file. A closed rule is not written, because it does not hold
        /// the file's content.
        /// </summary>
        /// <param name="name">File name of the rule.</param>
        /// <param name="triggerType">Start or stop rule.</param>
        public void SaveTrigger(string name, TriggerType triggerType)
        {
            TriggerRule rule = FindTriggerRule(name, triggerType);

            if (rule != null && rule.IsOpen)
            {
                try
                {
                    rule.Save(triggerSerializer);
                }
                catch (Exception exception)
                {
                    messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.Source, exception.Message));
                }
            }
        }

        /// <summary>
        /// Writes an open rule to a file the user chooses in the pool folder of the kind; that file
        /// then replaces the rule in the configuration, and the original file stays as it was saved.
        /// </summary>
        /// <param name="name">File name of the rule.</param>
        /// <param name="triggerType">Start or stop rule.</param>
        public void SaveTriggerAs(string name, TriggerType triggerType)
        {
            TriggerRule rule = FindTriggerRule(name, triggerType);
            if (rule == null || !rule.IsOpen)
            {
                return;
            }

            string filePath = restrictedFileDialogProvider.SaveRestrictedFileDialog(GetFileType(triggerType));
            if (filePath == null)
            {
                return;
            }

            string newName = Path.GetFileName(filePath);
            if (newName == rule.Name)
            {
                SaveTrigger(name, triggerType);
                return;
            }

            if (File.Exists(GetAbsoluteFilePath(newName, triggerType)) &&
                messageWrapper.Submit(new IDS_EXISTING_FILE_OVERWRITE(GetUserType(triggerType), newName)) != DialogResultCode.Yes)
            {
                return;
            }

            try
            {
                // The copy carries the rule's conditions into the new file only; the reference then
                // goes to a rule read from that file.
                TriggerRule copy = new TriggerRule(rule, newName, triggerEditControl, messageWrapper, measurementManager, projectManagerAdapter);
                if (copy.Save(triggerSerializer) && AddTriggerToPool(newName, triggerType) && ActivateTrigger(newName, triggerType))
                {
                    OpenTrigger(newName, triggerType);
                }
            }
            catch (Exception exception)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.Source, exception.Message));
            }
        }

        /// <summary>
        /// Closes a rule and removes its link from the configuration. The file stays in the pool.
        /// </summary>
        /// <param name="name">File name of the rule.</param>
        /// <param name="triggerType">Start or stop rule.</param>
        public void RemoveTriggerReference(string name, TriggerType triggerType)
        {
            TriggerRule rule = FindTriggerRule(name, triggerType);

            if (rule != null)
            {
                RemoveReference(rule);
            }
            else
            {
                // The rule is not referenced, but a stale link may still be in the navigator.
                RemoveSublink(name, triggerType);
            }
        }

        /// <summary>
        /// Removes the reference of the rule of a kind, as when the configuration is removed.
        /// </summary>
        /// <param name="triggerType">Start or stop rule.</param>
        public void RemoveAllTriggerReferences(TriggerType triggerType)
        {
            TriggerRule rule = GetTriggerRule(triggerType);

            if (rule != null)
            {
                RemoveReference(rule);
            }
        }

        /// <summary>
        /// Releases the rules when the configuration is discarded.
        /// </summary>
        public void Uninitialize()
        {
            foreach (TriggerRule rule in ReferencedTriggerRules)
            {
                rule.Uninitialize();
            }

            startTriggerRule = null;
            stopTriggerRule = null;
            TemporaryStartTriggerRule = null;
            TemporaryStopTriggerRule = null;
        }

        #endregion

        #region Plotting

        /// <summary>
        /// Checks the enabled open rules before plotting starts; a rule that fails the check is
        /// reported and disabled.
        /// </summary>
        public void OnBeginnPlotting()
        {
            foreach (TriggerRule rule in ReferencedTriggerRules)
            {
                if (rule.IsOpen && rule.IsTriggerEnabled == EnableTriggerState.Enabled)
                {
                    rule.CheckValidity();
                }
            }
        }

        /// <summary>
        /// Locks the Trigger editor while the acquisition runs.
        /// </summary>
        public void TriggerStarted()
        {
            triggerEditControl?.TriggerStarted();
        }

        /// <summary>
        /// Unlocks the Trigger editor and shows the rules again when the acquisition stops.
        /// </summary>
        public void TriggerStoped()
        {
            triggerEditControl?.TriggerStoped();
        }

        /// <summary>
        /// Registers the signals of the temporary rules with their measurements, so that the
        /// acquisition reads them.
        /// </summary>
        public void AddAllTemporaryTriggerSignalsToMeasurement()
        {
            (TemporaryStartTriggerRule as TriggerRule)?.AddTemporaryTriggerSignalsToMeasurement();
            (TemporaryStopTriggerRule as TriggerRule)?.AddTemporaryTriggerSignalsToMeasurement();
        }

        /// <summary>
        /// Takes the signals of the temporary rules from their measurements again.
        /// </summary>
        public void RemoveAllTemporaryTriggerSignalsFromMeasurement()
        {
            (TemporaryStartTriggerRule as TriggerRule)?.RemoveTemporaryTriggerSignalsFromMeasurement();
            (TemporaryStopTriggerRule as TriggerRule)?.RemoveTemporaryTriggerSignalsFromMeasurement();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes a new rule file, adds it to the pool, then references and opens it. The order
        /// matters: the pool refuses a missing file and the link refuses a file missing from the
        /// pool.
        /// </summary>
        private bool CreateTriggerRule(TriggerType triggerType, string fileName, string author, string comment)
        {
            bool created = false;

            try
            {
                messageWrapper.MessageDisplayType = MessageDisplayType.InformationControl | MessageDisplayType.TaskDialog;

                // A rule of this name that is still referenced gives way, so that the new file is
                // read when it opens.
                TriggerRule existingRule = FindTriggerRule(fileName, triggerType);
                if (existingRule == null || RemoveReference(existingRule))
                {
                    TriggerRule rule = new TriggerRule(triggerType, author, comment, fileName, EnableTriggerState.Disabled,
                        triggerEditControl, messageWrapper, measurementManager, projectManagerAdapter);

                    if (rule.Save(triggerSerializer) && AddTriggerToPool(fileName, triggerType) && ActivateTrigger(fileName, triggerType))
                    {
                        OpenTrigger(fileName, triggerType);
                        created = true;
                    }
                }
            }
            catch (Exception exception)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.Source, exception.Message));
            }
            finally
            {
                messageWrapper.ResetMessageDisplayType();
            }

            return created;
        }

        /// <summary>
        /// Closes a rule and drops its unsaved changes.
        /// </summary>
        private bool CloseTriggerRule(TriggerRule rule)
        {
            bool closed = rule.Close();
            // The editor is cleared first: clearing it writes into the rule.
            UpdateEditControl(rule.Type);
            rule.IsTriggerRuleDirty = false;
            return closed;
        }

        /// <summary>
        /// Closes a referenced rule and removes its link; the rule is dropped only when the link is
        /// gone.
        /// </summary>
        private bool RemoveReference(TriggerRule rule)
        {
            string name = rule.Name;
            TriggerType triggerType = rule.Type;

            if (rule.IsOpen)
            {
                CloseTriggerRule(rule);
            }

            bool removed = RemoveSublink(name, triggerType);
            if (removed)
            {
                SetTriggerRule(triggerType, null);
                if (layoutConfigurationManager.ActiveLayoutConfiguration != null)
                {
                    layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                }
                messageWrapper.Submit(new IDS_REMOVED_REFERENCE_SUCCESSFUL(GetUserType(triggerType), name));
            }
            else
            {
                messageWrapper.Submit(new IDS_REMOVED_REFERENCE_FAILED(GetUserType(triggerType), name));
            }

            return removed;
        }

        /// <summary>
        /// Links a pool file under the active configuration's navigator node of the kind, the node
        /// that the configuration manager creates.
        /// </summary>
        private bool AddSublink(string name, TriggerType triggerType)
        {
            ILayoutConfiguration configuration = layoutConfigurationManager.ActiveLayoutConfiguration;

            if (configuration == null || projectManagerAdapter == null ||
                projectManagerAdapter.IsFileInPoolMissing(name, GetFileType(triggerType)))
            {
                return false;
            }

            string relativePath = serializationHelper.GenerateRelativeFilePath(GetFileType(triggerType), name, null);
            string nodeName = IsStartTrigger(triggerType) ? Resources.IDS_DIR_EXP_START_TRIGGER : Resources.IDS_DIR_EXP_STOP_TRIGGER;
            return projectManagerAdapter.AddSubLink(configuration.Name + "/" + nodeName, relativePath);
        }

        /// <summary>
        /// Removes the link of a rule from the active configuration.
        /// </summary>
        private bool RemoveSublink(string name, TriggerType triggerType)
        {
            ILayoutConfiguration configuration = layoutConfigurationManager.ActiveLayoutConfiguration;

            if (name == null || configuration == null || projectManagerAdapter == null)
            {
                return false;
            }

            return projectManagerAdapter.RemoveSubLink(GetFileType(triggerType), name, configuration.Name);
        }

        /// <summary>
        /// Adds a rule file to the experiment's pool unless it is there already.
        /// </summary>
        private bool AddTriggerToPool(string name, TriggerType triggerType)
        {
            if (!projectManagerAdapter.IsFileInPoolMissing(name, GetFileType(triggerType)))
            {
                return true;
            }

            string relativePath = serializationHelper.GenerateRelativeFilePath(GetFileType(triggerType), name, null);
            ExperimentContentType contentType = IsStartTrigger(triggerType) ? ExperimentContentType.StartTrigger : ExperimentContentType.StopTrigger;
            return projectManagerAdapter.AddFile(relativePath, ScopeType.Experiment, contentType, (int)ConflictResolutionState.GenerateUnique);
        }

        /// <summary>
        /// The path the trigger serializer reads and writes for a rule file.
        /// </summary>
        private string GetAbsoluteFilePath(string name, TriggerType triggerType)
        {
            return serializationHelper.GenerateAbsoluteFilePath(GetFileType(triggerType), name, null, ScopeType.Session);
        }

        /// <summary>
        /// The referenced rule of the kind if it has this file name, otherwise null.
        /// </summary>
        private TriggerRule FindTriggerRule(string name, TriggerType triggerType)
        {
            TriggerRule rule = GetTriggerRule(triggerType);
            return (rule != null && rule.Name == name) ? rule : null;
        }

        private TriggerRule GetTriggerRule(TriggerType triggerType)
        {
            return IsStartTrigger(triggerType) ? startTriggerRule : stopTriggerRule;
        }

        private void SetTriggerRule(TriggerType triggerType, TriggerRule rule)
        {
            if (IsStartTrigger(triggerType))
            {
                startTriggerRule = rule;
            }
            else
            {
                stopTriggerRule = rule;
            }
        }

        /// <summary>
        /// The referenced rules, start rule first.
        /// </summary>
        private IEnumerable<TriggerRule> ReferencedTriggerRules
        {
            get { return new[] { startTriggerRule, stopTriggerRule }.Where(rule => rule != null); }
        }

        private static IEnumerable<ITriggerRule> RulesOf(TriggerRule rule)
        {
            return rule == null ? Enumerable.Empty<ITriggerRule>() : new ITriggerRule[] { rule };
        }

        /// <summary>
        /// Callers name the start kind StartTrigger, Start, START_TRIGGER, TT_START or
        /// TriggerOnStart; TriggerType has to declare these names as one value (TriggerRule,
        /// TriggerSerializer and the Trigger editor assume it too). Every other value is the stop kind.
        /// </summary>
        private static bool IsStartTrigger(TriggerType triggerType)
        {
            return triggerType == TriggerType.StartTrigger;
        }

        private static FileTypes GetFileType(TriggerType triggerType)
        {
            return IsStartTrigger(triggerType) ? FileTypes.StartTrigger : FileTypes.StopTrigger;
        }

        private static string GetUserType(TriggerType triggerType)
        {
            return IsStartTrigger(triggerType) ? Resources.IDS_USER_TYPE_START_TRIGGER : Resources.IDS_USER_TYPE_STOP_TRIGGER;
        }

        private void UpdateEditControl(TriggerType triggerType)
        {
            triggerEditControl?.UpdateEditControl(triggerType);
        }

        #endregion
    }
}
