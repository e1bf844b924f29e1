using System;
using System.Linq;
using System.IO;

using torneTec.Common.Serialization;
using torneTec.Common.DataTypes;
using torneTec.Common.ComBase;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Properties;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Implementation of IDSProjectExperimentSupport.
    /// </summary>
    public partial class ProjectExperimentSupportImpl : IProjectExperimentAccess, IDSProjectExperimentSupport, IDSNavigatorItemDragDropSupport, IDisposable
    {
        /// <summary>
        /// Reference to the currently active project.
        /// </summary>
        private IDSProjectManager projectManager;

        /// <summary>
        /// Interface to the serialization helper contained in the data manager.
        /// </summary>
        private ISerializationHelper serializationHelper;

        /// <summary>
        /// Reference to the message wrapper object.
        /// </summary>
        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// Reference to the interface ILayoutConfigurationManager.
        /// </summary>
        private ILayoutConfigurationManager layoutConfigurationManager;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mdldProjectManagerAdapter">The ModelDesk project manager adapter.</param>
        /// <param name="serializationHelper">The serialization helper contained in the data manager.</param>
        /// <param name="messageWrapper">The message wrapper object.</param>
        /// <param name="layoutConfigurationManager">ILayoutConfigurationManager interface</param>
        public ProjectExperimentSupportImpl(IMDLDProjectManagerAdapter mdldProjectManagerAdapter, ISerializationHelper serializationHelper, IMessageWrapperExt messageWrapper, ILayoutConfigurationManager layoutConfigurationManager)
        {
            this.projectManagerAdapter = mdldProjectManagerAdapter;
            this.serializationHelper = serializationHelper;
            this.messageWrapper = messageWrapper;
            this.layoutConfigurationManager = layoutConfigurationManager;
            // The project manager is captured once here, so ActiveProject follows that manager's
            // active project rather than a later replacement.
            projectManager = ComponentsCollectionAdapter.Instance.ProjectManager;
        }
        #endregion

        #region IProjectExperimentAccess
        /// <summary>
        /// Gets the currently active experiment.
        /// </summary>
        public IDSExperiment ActiveExperiment
        {
            get
            {
                IDSExperiment experiment = null;

                if (ActiveProject != null)
                {
                    experiment = ActiveProject.GetActiveExperiment();
                }
                return experiment;
            }
        }

        /// <summary>
        /// Gets the currently active project.
        /// </summary>
        public IDSProject3 ActiveProject
        {
            get
            {
                IDSProject3 activeProject = null;

                if (projectManager != null)
                {
                    activeProject = projectManager.GetActiveProject();
                }
                return activeProject;
            }
        }

        /// <summary>
        /// Performs a clean-up action when the object is being disposed.
        /// </summary>
        public void Dispose()
        {
            // Clean up
            this.projectManager = null;
            this.projectManagerAdapter = null;
            this.serializationHelper = null;
            this.messageWrapper = null;
            this.layoutConfigurationManager = null;
        }
        #endregion

        #region IDSProjectExperimentSupport
        /// <summary>
        /// Executes the given command for the specified item.
        /// </summary>
        public void Command(IDSNavigatorItem item, string commandID)
        {
            if (ComponentCommandManager.Instance != null)
            {
                ComponentCommandManager.Instance.ExecuteCommand(commandID, item);
            }
        }

        /// <summary>
        /// Empty implementation for Command with multiple items.
        /// </summary>
        public void CommandMultipleItems(IUnknowns items, string commandID)
        {
        }

        /// <summary>
        /// Marks the root nodes as not accessible while no layout configuration is active.
        /// </summary>
        public int InsertItem(IDSNavigatorItem item, IDSNavigatorItem parentItem, int flags)
        {
            // We set the accessableflag of root nodes "Measurements" and "Layouts" to false when no layout is active
            if (layoutConfigurationManager.ActiveLayoutConfiguration == null && item.Scope == DsENavigatorScope.nsPRIVATE)
            {
                // Both tests must hold: only a private root node named as one of the two folders
                // is made inaccessible.
                if ((item.Flags & DSConstants.NIF_ROOT) == DSConstants.NIF_ROOT && (item.Name == Resources.IDS_DIR_EXP_MEASUREMENTS || item.Name == Resources.IDS_DIR_EXP_LAOYUTS))
                {
                    projectManagerAdapter.ModifyNodeProperties(item.Name, MDLDProjectManagerInternalLib.DsENodeProperties.npACCESSABLE, false, true);
                }
            }
            // rTRUE is returned whether or not node properties were changed, so insertion is never
            // refused.
            return (int)DsEReturnCodes.rTRUE;
        }

        /// <summary>
        /// Adds a component command to the given command arrays.
        /// </summary>
        /// <param name="commands">The command captions.</param>
        /// <param name="ids">The command ids.</param>
        /// <param name="keys">The keys (not used).</param>
        /// <param name="defaultValue">The default command id.</param>
        /// <param name="commandId">The command to add.</param>
        /// <param name="asDefault">Flag if command should be set as default command.</param>
        private void AddComponentCommand(ref IStrings commands, ref IStrings ids, ref ILongs keys, ref string defaultValue, string commandId, bool asDefault = false)
        {
            IFrameCommandImpl command;

            // Command ids missing from the registry are skipped silently, so a menu can come out
            // shorter than the listed ids.
            if (ComponentCommands.Commands.TryGetValue(commandId, out command) && command != null)
            {
                commands.Add(command.Caption);
                ids.Add(command.CommandID);
                // Each key entry is added in step with a caption and an id, so the three arrays
                // stay the same length.
                keys.Add(0);
                if (asDefault)
                {
                    defaultValue = command.CommandID;
                }
            }
        }

        /// <summary>
        /// Used to query for commands that are linked to the specified navigator item by the Project and Experiment Manager.
        /// </summary>
        public void ProvideCommands(IDSNavigatorItem item, out IStrings commands, out IStrings ids, out ILongs keys, out string @default)
        {
            IStrings localCommands = new StringsClass();
            IStrings localIds = new StringsClass();
            ILongs localKeys = new LongsClass();
            string localDefault = string.Empty;

            if (ComponentCommandManager.Instance != null)
            {
                // This needs to be updated after the project has been modified e.g. a measurement has been
                // deleted.
                ComponentCommandManager.Instance.UpdateCommandStates(item);
            }

            // No commands are provided for temporary items.
            ProjectItemHelper itemHelper = new ProjectItemHelper(item);

            // Flag value 1024 marks temporary items, which get an empty command list. CanDropItem
            // uses the same bit to refuse drops onto such targets.
            if ((item.Flags & 1024) != 1024)
            {
                switch (itemHelper.InternalItemType)
                {
                    case MdldProjectItemType.mdiMESSAGES:
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.New");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.Activate");
                        break;
                    case MdldProjectItemType.mdiLAYOUTS:
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ContextMenu.Add1x1Layout");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ContextMenu.Add1x2Layout");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ContextMenu.Add2x1Layout");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ContextMenu.Add2x2Layout");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.AddReference");
                        break;
                    case MdldProjectItemType.mdiTRACES:
                        AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveCapture");
                        AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.AddCaptureFromPool");
                        break;
                    case MdldProjectItemType.mdiSTART_TRIGGERS:
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.NewStartTrigger");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.AddStartTriggerFromPool");
                        break;
                    case MdldProjectItemType.mdiSTOP_TRIGGERS:
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.NewStopTrigger");
                        this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.AddStopTriggerFromPool");
                        break;
                    case MdldProjectItemType.mdiLAYOUT:
                        // Item-level commands are offered only when the flag NIF_ACCESSIBLE is set
                        // on the item. Otherwise the menu stays empty for this item.
                        if ((DSConstants.NIF_ACCESSIBLE & item.Flags) == DSConstants.NIF_ACCESSIBLE)
                        {
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.OpenActive", true);
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.RemoveConfiguration");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.Save");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveConfigurationAs");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.CloseConfiguration");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowConfigurationProperties");
                        }
                        break;
                    case MdldProjectItemType.mdiRECMEASUREMENT:
                        if ((DSConstants.NIF_ACCESSIBLE & item.Flags) == DSConstants.NIF_ACCESSIBLE)
                        {
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.OpenMeasurement", true);
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowMeasurementConfiguration");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.RemoveMeasurement");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.CloseMeasurement");
                        }
                        break;
                    case MdldProjectItemType.mdiLAY:
                        if ((DSConstants.NIF_ACCESSIBLE & item.Flags) == DSConstants.NIF_ACCESSIBLE)
                        {
                            bool gridVisible = false;

                            // The grid toggle depends on the layout's current state, so only one
                            // of Show or Hide grid is offered. If the layout is not found, Show is
                            // offered.
                            ILayout activeLayout = this.layoutConfigurationManager.LayoutManager.FindLayout(item.Name);

                            if (activeLayout != null)
                            {
                                gridVisible = activeLayout.GridVisible;
                            }

                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowLayout", true);
                            if (gridVisible)
                            {
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.HideLayoutGrid");
                            }
                            else
                            {
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowLayoutGrid");
                            }
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.RemoveLayout");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveLayout");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveLayoutAs");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.OpenLayout");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.CloseLayout");
                        }
                        break;
                    case MdldProjectItemType.mdiSTART_TRIGGER:
                        if ((DSConstants.NIF_ACCESSIBLE & item.Flags) == DSConstants.NIF_ACCESSIBLE)
                        {
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.RemoveStartTrigger");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveStartTrigger");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveStartTriggerAs");
                            this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowStartProperties");
                        }
                        break;
                    case MdldProjectItemType.mdiSTOP_TRIGGER:
                        {
                            if ((DSConstants.NIF_ACCESSIBLE & item.Flags) == DSConstants.NIF_ACCESSIBLE)
                            {
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.RemoveStopTrigger");
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveStopTrigger");
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.SaveStopTriggerAs");
                                this.AddComponentCommand(ref localCommands, ref localIds, ref localKeys, ref localDefault, "PlotManager.Command.ShowStopProperties");
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            commands = localCommands;
            ids = localIds;
            keys = localKeys;
            @default = localDefault;
        }

        /// <summary>
        /// Provide commands for multiple items. Empty implementation.
        /// </summary>
        public void ProvideCommandsMultipleItems(IUnknowns items, out IStrings commands, out IStrings ids, out ILongs keys, out string @default)
        {
            commands = new StringsClass();
            ids = new StringsClass();
            keys = new LongsClass();
            @default = string.Empty;
        }

        /// <summary>
        /// Wizard pages are not supported.
        /// </summary>
        public void ProvideWizardPages(WizardType purpose, out IUnknowns ppgObjects, out ILongs priorities)
        {
            ppgObjects = null;
            priorities = null;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public IStrings QueryImplicitlyDependentFiles(IDSNavigatorItem item)
        {
            return null;
        }

        /// <summary>
        /// Ignores stream information.
        /// </summary>
        public void ReadExperimentInformation(IDSSerialize stream)
        {
        }

        /// <summary>
        /// Ignores stream information.
        /// </summary>
        public void ReadProjectInformation(IDSSerialize stream)
        {
        }

        /// <summary>
        /// Does not allow file changes.
        /// </summary>
        public int ReleaseFileForExternalUse(string fileName)
        {
            return (int)DsEReturnCodes.rFALSE;
        }

        /// <summary>
        /// Ignores data to load.
        /// </summary>
        public void ReloadItemData(IDSNavigatorItem item)
        {
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        public int RemoveItem(IDSNavigatorItem item)
        {
            // The result is rTRUE only when removed is set: container nodes always report true,
            // while file items report true only after removal was allowed and the file is gone or
            // never existed.
            bool removed = false;
            bool mayBeRemoved = false;
            string fileName = item.Name;
            // The path is built from the storage path and the item name, so the item name is taken
            // to be the file name on disk.
            string completeFileName = item.StoragePath + @"\" + fileName;

            bool fileExists = File.Exists(completeFileName);

            switch (new ProjectItemHelper(item).InternalItemType)
            {
                case MdldProjectItemType.mdiLAYOUT:
                case MdldProjectItemType.mdiRECMEASUREMENT:
                case MdldProjectItemType.mdiSTART_TRIGGER:
                case MdldProjectItemType.mdiSTOP_TRIGGER:
                    mayBeRemoved = MayItemBeRemoved(item, fileExists);
                    break;
                // A layout also owns a collection file with the same base name, which is removed
                // from the project only when the layout itself may be removed.
                case MdldProjectItemType.mdiLAY:

                    mayBeRemoved = MayItemBeRemoved(item, fileExists);

                    if (mayBeRemoved)
                    {
                        // remove additionally the corresponding .cdc file
                        string relativeCdcFileName = serializationHelper.GenerateRelativeFilePath(FileTypes.CCPIPM_CSCAPTURE_FILE, Path.ChangeExtension(fileName, DSConstants.COLLECTION_FILE_EXTENSION), null);
                        projectManagerAdapter.RemoveFile(relativeCdcFileName);
                    }
                    break;
                case MdldProjectItemType.mdiLAYOUTS:
                case MdldProjectItemType.mdiTRACES:
                case MdldProjectItemType.mdiSTART_TRIGGERS:
                case MdldProjectItemType.mdiSTOP_TRIGGERS:
                    removed = true;
                    break;
                // Plain nodes have no file of their own, so they are always removable and take the
                // "file does not exist" branch below.
                case MdldProjectItemType.mdiNODE:
                    removed = true;
                    mayBeRemoved = true;
                    break;
            }

            if (mayBeRemoved)
            {
                if (fileExists)
                {
                    try
                    {
                        // Set the file attributes to normal in case the file is a read-only file
                        File.SetAttributes(completeFileName, FileAttributes.Normal);

                        File.Delete(completeFileName);
                        removed = true;
                    }
                    catch (Exception e)
                    {
                        messageWrapper.Submit(new IDS_FILE_DELETE_FAILED(fileName, e.Message));
                    }
                }
                else
                {
                    removed = true;
                }
            }

            return (removed) ? (int)DsEReturnCodes.rTRUE : (int)DsEReturnCodes.rFALSE;
        }

        /// <summary>
        /// Saves the active layout configuration.
        /// </summary>
        public void SaveExperimentInformation(IDSSerialize stream)
        {
            // Save the measurements on experiment change.
            if (this.layoutConfigurationManager.LayoutManager != null && this.layoutConfigurationManager.ActiveLayoutConfiguration != null)
            {
                // Saving happens only while both a layout manager and an active configuration
                // exist. Otherwise nothing is written.
                this.layoutConfigurationManager.SaveConfiguration();
            }
        }

        /// <summary>
        /// Ignores data to save.
        /// </summary>
        public void SaveItemData(IDSNavigatorItem item)
        {
        }

        /// <summary>
        /// Ignores stream information.
        /// </summary>
        public void SaveProjectInformation(IDSSerialize stream)
        {
        }
        #endregion

        #region IDSNavigatorItemDragDropSupport
        /// <summary>
        /// Drag'n'drop is not allowed inside the PlotManager's items.
        /// </summary>
        public int CanDragItem(IDSNavigatorItem dragSource)
        {
            return (int)DsEReturnCodes.rFALSE;
        }

        /// <summary>
        /// Links can only be created for item types accepted by the drop target.
        /// </summary>
        public int CanDropItem(IDSNavigatorItem dragSource, IDSNavigatorItem dropTarget)
        {
            int ret = (int)DsEReturnCodes.rFALSE;

            if ((dropTarget.Flags & 1024) == 0)
            {
                //get file type of dragged item
                ProjectItemHelper itemHelper = new ProjectItemHelper(dragSource);
                // accept only PlotManager supported file types
                if (new ProjectItemHelper(dropTarget).AcceptsLinkOfType(itemHelper.InternalItemType))
                {
                    ret = (int)DsEReturnCodes.rTRUE;
                }
            }
            return ret;
        }

        /// <summary>
        /// Handles the drop event.
        /// </summary>
        public void ItemDropped(IDSNavigatorItem dragSource, IDSNavigatorItem dropTarget, int action)
        {
            //get file type of dragged item
            ProjectItemHelper itemHelper = new ProjectItemHelper(dragSource);

            switch (itemHelper.InternalItemType)
            {
                case MdldProjectItemType.mdiLAYOUT:
                    // Activate the given configuration.
                    layoutConfigurationManager.ActivateLayoutConfiguration(dragSource.Name, true, CloseOptions.CO_DISCARD);
                    break;
                case MdldProjectItemType.mdiLAY:
                    // Activate the given layout and open it.
                    if (this.layoutConfigurationManager.LayoutManager != null)
                    {
                        // Each item is opened only if its activation succeeded.
                        if (this.layoutConfigurationManager.LayoutManager.ActivateLayout(dragSource.Name))
                        {
                            this.layoutConfigurationManager.LayoutManager.OpenLayout(dragSource.Name);
                        }
                    }
                    break;
                case MdldProjectItemType.mdiRECMEASUREMENT:
                    // Activate the given measurement and open it.
                    if (this.layoutConfigurationManager.MeasurementManager!= null)
                    {
                        if (this.layoutConfigurationManager.MeasurementManager.ActivateRecordedMeasurement(dragSource.Name))
                        {
                            this.layoutConfigurationManager.MeasurementManager.OpenRecordedMeasurement(dragSource.Name);
                        }
                    }
                    break;
                case MdldProjectItemType.mdiSTART_TRIGGER:
                    // Activate the given trigger and open it.
                    if (this.layoutConfigurationManager.TriggerManager != null)
                    {
                        if (this.layoutConfigurationManager.TriggerManager.ActivateTrigger(dragSource.Name, TriggerType.TT_START))
                        {
                            this.layoutConfigurationManager.TriggerManager.OpenTrigger(dragSource.Name, TriggerType.TT_START);
                        }
                    }
                    break;
                case MdldProjectItemType.mdiSTOP_TRIGGER:
                    // Activate the given trigger and open it.
                    if (this.layoutConfigurationManager.TriggerManager != null)
                    {
                        if (this.layoutConfigurationManager.TriggerManager.ActivateTrigger(dragSource.Name, TriggerType.TT_STOP))
                        {
                            this.layoutConfigurationManager.TriggerManager.OpenTrigger(dragSource.Name, TriggerType.TT_STOP);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Handles the event when an experiment has been updated.
        /// </summary>
        /// <remarks>Not used.</remarks>
        public void ExperimentUpdated(IDSExperiment experiment, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles the event when an experiment is being updated.
        /// </summary>
        public void ExperimentUpdating(IDSExperiment experiment, UpdateReason reason)
        {
            // Handle close cases
            if (reason == UpdateReason.URE_CLOSE_EXPERIMENT)
            {
                if (this.layoutConfigurationManager != null)
                {
                    // The configuration is closed with CO_FORCE when the experiment closes, and let go: the
                    // experiment opened next activates the configuration it links.
                    if (this.layoutConfigurationManager.CloseConfiguration(CloseOptions.CO_FORCE))
                    {
                        this.layoutConfigurationManager.ReleaseConfiguration();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the event when a project has been updated.
        /// </summary>
        /// <remarks>Not used.</remarks>
        public void ProjectUpdated(IDSProject project, UpdateReason reason)
        {
        }

        /// <summary>
        /// Handles the event when a project is being updated.
        /// </summary>
        /// <remarks>Not used.</remarks>
        public void ProjectUpdating(IDSProject project, UpdateReason reason)
        {
        }
        
        /// <summary>
        /// Handles the event when an experiment action has been finished.
        /// </summary>
        /// <returns>Always 0.</returns>
        public int ExperimentActionFinished(IDSExperiment experiment, UpdateReason reason, int turn)
        {
            // Only the first turn of an experiment-open action reactivates the stored
            // configuration, so later turns do not activate it again.
            if ((reason == UpdateReason.URE_OPEN_EXPERIMENT) && (turn == 1))
            {
                // Get the name of active configuration and re-activate
                string activeConfigurationName = projectManagerAdapter.GetActiveContent(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.ectLayoutConfiguration);

                // Update the name if there is relative path
                string name = serializationHelper.FileNameWithExtension(activeConfigurationName, FileTypes.CCPIPM_CONFIG_FILE, true);

                // If no configuration was stored for the experiment, nothing is activated.
                if (!string.IsNullOrEmpty(name))
                {
                    layoutConfigurationManager.ActivateLayoutConfiguration(name, false, CloseOptions.CO_DISCARD);
                }

            }

            // Convert.ToInt32(false) is 0.
            return Convert.ToInt32(false);
        }
        #endregion

        /// <summary>
        /// Checks whether given item may be removed. Asks the user if the file may be deleted from the file system.
        /// </summary>
        /// <param name="item">navigator item to remove</param>
        /// <param name="fileExists">true if file exists on file system</param>
        private bool MayItemBeRemoved(IDSNavigatorItem item, bool fileExists)
        {
            bool removeItem = false;

            // An item still referenced by the active experiment is never removed. This assumes an
            // active experiment exists, since ActiveExperiment returns null when there is no
            // active project.
            if (ActiveExperiment.GetItem(item, 1, 1) != null)
            {
                // Item is referenced by an experiment.
                messageWrapper.Submit(new IDS_FILE_ISREFERENCED(item.Name));
            }
            else
            {
                if (fileExists)  // file exists on the file system
                {
                    // Ask the user whether the file should really be deleted.
                    object returnCode = messageWrapper.Submit(new IDS_FILE_DELETE(item.Name));

                    // In automated runs no answer is awaited, so deletion proceeds as if the user
                    // had confirmed.
                    if (messageWrapper.IsAutomated || DialogResultCode.drYes == (DialogResultCode)returnCode)
                    {
                        removeItem = true;
                    }
                }
                else
                {
                    removeItem = true;
                }
            }

            return removeItem;
        }
    }
}
