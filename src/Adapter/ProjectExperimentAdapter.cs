/*
 * Connects a project navigator host to the plot manager's layout configuration, layout,
 * measurement and trigger managers for the active experiment. The host asks ProvideCommands for a
 * context menu, which the Create…ContextMenu helpers build as three parallel lists of command IDs,
 * labels and keys. An entry's ID is negated when its condition fails. The host later passes a
 * chosen ID to Command, which routes it through CallCommandSpecificMethods to one manager call.
 * RemoveItem, CanDropItem, ItemDropped and the experiment update callbacks cover deletion, drag
 * and drop and experiment events. All of these share the twelve collaborator references that the
 * constructor stores and Dispose clears.
 */
using System;
using System.Text;
using System.IO;


using torneTec.Messages;
using torneTec.Common.Serialization;
using torneTec.MDLDProjectManagerInternalLib;
using torneTec.MDLDProjectManagerUtils;
using torneTec.Common.DataTypes;
using torneTec.Common.ComBase;
using torneTec.Common.MessageHandler;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Visualization.Layouter;

using torneTec.ModelDesk.PlotManagerInterfaces;

using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.Properties;
using System.Windows.Forms;


namespace torneTec.ModelDesk.PlotManager.Adapter
{
    public partial class ProjectExperimentAdapter :IProjectExperimentAccess, IDSProjectExperimentSupport, IDSNavigatorItemDragDropSupport, IDisposable
    {
        #region Fields

        /// <summary>
        /// Tested as a single bit against Item.Flags in ProvideCommands and against
        /// DropTarget.Flags in CanDropItem. When that bit is set, both methods skip their item-type
        /// logic entirely.
        /// </summary>
        private const int ExcludedItemFlag = 1024;

        /// <summary>
        /// Collaborators are set once in the constructor and read by every handler. Dispose sets
        /// all of them to null. After that, the null-checked paths, such as every case in
        /// CallCommandSpecificMethods and the ActiveProject getter, quietly do nothing.
        /// </summary>
        private IDSProjectManager m_ProjectManager;
        private IMDLDProjectManagerAdapter m_MDLDProjectManagerAdapter;
        private ISerializationHelper m_SerializationHelper;
        private IRestrictedFileDialogProvider m_RestrictedFileDialogProvider;
        private IMessageWrapperExt m_MessageWrapper;
        private IXDeskLayouter m_XDeskLayouter;
        private IMeasurementManager m_MeasurementManager;
        private ILayoutManager m_LayoutManager;
        private ILayoutConfigurationManager m_LayoutConfigurationManager;
        private ITriggerSerializer m_TriggerSerializer;
        private ITriggerManager m_TriggerManager;
        /// <summary>
        /// Its DataAcquisitionState decides whether layout, measurement and trigger menu entries
        /// get positive or negated IDs. When this field is null, the trigger menu builders add no
        /// entries at all.
        /// </summary>
        private IDataAcquisition m_DataAcquisitionManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores each of the twelve arguments as given, with no null checks. Later handlers
        /// differ: some test their manager for null before use, while others call it directly and
        /// so expect it to be present.
        /// </summary>
        public ProjectExperimentAdapter(IDSProjectManager projectManager,
                                        IMDLDProjectManagerAdapter mdldProjectManagerAdapter,
                                        ISerializationHelper serializationHelper,
                                        IRestrictedFileDialogProvider restrictedFileDialogProvider,
                                        IMessageWrapperExt messageWrapper,
                                        IXDeskLayouter xDeskLayouter,
                                        IMeasurementManager measurementManager,
                                        ILayoutManager layoutManager,
                                        ILayoutConfigurationManager layoutConfigurationManager,
                                        ITriggerSerializer triggerSerializer,
                                        ITriggerManager triggerManager,
                                        IDataAcquisition dataAcquisition)
        {
            m_ProjectManager = projectManager;
            m_MDLDProjectManagerAdapter = mdldProjectManagerAdapter;
            m_SerializationHelper = serializationHelper;
            m_RestrictedFileDialogProvider = restrictedFileDialogProvider;
            m_MessageWrapper = messageWrapper;
            m_XDeskLayouter = xDeskLayouter;
            m_MeasurementManager = measurementManager;
            m_LayoutManager = layoutManager;
            m_LayoutConfigurationManager = layoutConfigurationManager;

            m_TriggerSerializer = triggerSerializer;
            m_TriggerManager = triggerManager;
            m_DataAcquisitionManager = dataAcquisition;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Goes through ActiveProject on every read and never caches. It yields null when there is
        /// no project manager, or when the project manager reports no active project.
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
        /// Re-queries the project manager on every read, so it always reflects the current active
        /// project, and it returns null after Dispose. The explicit cast throws
        /// InvalidCastException if the returned project object does not implement IDSProject3.
        /// </summary>
        public IDSProject3 ActiveProject
        {
            get
            {
                
                IDSProject3 activeProject=null;
                
                if(m_ProjectManager!=null)
                activeProject = (IDSProject3)(m_ProjectManager.GetActiveProject());

                return activeProject;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Maps one numeric command ID to a single call on the layout configuration, layout,
        /// measurement or trigger manager, or on the message wrapper. Each case tests its manager
        /// for null first, so after Dispose every command is a no-op. IDs that match no case fall
        /// to default and do nothing. Item is read only by the per-reference commands, which pass
        /// Item.Name. The folder-level and pool commands ignore Item, so they may be called with
        /// any navigator item.
        /// </summary>
        private void CallCommandSpecificMethods(IDSNavigatorItem Item, int CommandID)
        {

            // Case labels are the ContextMenuCommandID values cast to int. These must stay equal
            // to the positive IDs the Create…ContextMenu builders put into the menu lists, or a
            // chosen entry would reach no case.
            switch (CommandID)
            {
                #region start of experiment context menu commands
                #region layout configuration
                case (int)ContextMenuCommandID.CMDID_EXP_NEW_LC:
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.CreateNewLayoutConfiguration();
                    break;
                // Opens the configuration only when ActivateLayoutConfigurationFromPool returns
                // true. A false result leaves nothing opened.
                case (int)ContextMenuCommandID.CMDID_EXP_ACTIVATE_LC_FROM_POOL:
                    if (m_LayoutConfigurationManager != null)
                    {
                        if (m_LayoutConfigurationManager.ActivateLayoutConfigurationFromPool())
                            m_LayoutConfigurationManager.OpenConfiguration();
                    }
                    break;
                #endregion layout configuration
                #region error console

                // Flips LogToFileEnabled on each call, so two calls in a row restore the original
                // setting.
                case (int)ContextMenuCommandID.CMDID_EXP_TOGGLE_ERROR_CONSOLE:
                    if (m_MessageWrapper != null)
                        m_MessageWrapper.LogToFileEnabled = !m_MessageWrapper.LogToFileEnabled;
                    break;

                #endregion error console
                #endregion layout experiment context menu commands
                #region start of layout configuration context menu commands
                case (int)ContextMenuCommandID.CMDID_EXP_OPEN_LC:
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.OpenConfiguration();
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_CLOSE_LC_REFERENCE:
                    // Closes with CloseOptions.CLOSEPROJECT. ExperimentUpdating closes the same
                    // configuration with CloseOptions.CLOSEEXPERIMENT.
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.CloseConfiguration(CloseOptions.CLOSEPROJECT);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_REMOVE_LC_REFERENCE:
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.RemoveConfigurationReference();
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_LC:
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.SaveConfiguration();
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_LC_AS:
                    if (m_LayoutConfigurationManager != null)
                        m_LayoutConfigurationManager.SaveConfigurationAs();
                    break;

                #endregion layout configuration context menu commands
                #region start of layouts context menu commands
                // The four add-new cases differ only in the LayoutType they pass: 1x1, 1x2, 2x1 or
                // 2x2.
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_1X1:
                    if (m_LayoutManager != null)
                        m_LayoutManager.AddNewLayout(LayoutType.Layout1By1);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_1X2:
                    if (m_LayoutManager != null)
                        m_LayoutManager.AddNewLayout(LayoutType.Layout1By2);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_2X1:
                    if (m_LayoutManager != null)
                        m_LayoutManager.AddNewLayout(LayoutType.Layout2By1);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_2X2:
                    if (m_LayoutManager != null)
                        m_LayoutManager.AddNewLayout(LayoutType.Layout2By2);
                    break;
                // Pool activation acts on the layout manager as a whole; the clicked item's name
                // is not passed.
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_L_REFERENCE_FROM_POOL:
                    if (m_LayoutManager != null)
                        m_LayoutManager.ActivateLayoutFromPool();
                    break;

                #endregion layouts context menu commands 
                #region start layout reference context menu commands
                // The commands in this group identify the layout only by Item.Name. A rename
                // between building the menu and choosing a command therefore targets whatever
                // layout carries the name at call time.
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SHOW:
                    if (m_LayoutManager != null)
                        m_LayoutManager.ShowLayoutDocument(Item.Name);
                    break;
                // Looks the layout up by name and toggles GridVisible only when the layout is
                // found and open; an unknown or closed layout is left unchanged. The layout menu
                // builder picks the show or hide label from the same GridVisible value, so the
                // label matches what this toggle will do.
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_GRID_SHOW:
                    if (m_LayoutManager != null)
                    {
                        ILayout layout = m_LayoutManager.FindLayout(Item.Name);
                        if (layout != null && layout.IsOpen)
                            layout.GridVisible = !layout.GridVisible;
                    }
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_OPEN:
                    if (m_LayoutManager != null)
                        m_LayoutManager.OpenLayout(Item.Name);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_CLOSE:
                    if (m_LayoutManager != null)
                        m_LayoutManager.CloseLayout(Item.Name, CloseOptions.CLOSENORMAL);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_REMOVE_L_REFERENCE:
                    if (m_LayoutManager != null)
                        m_LayoutManager.RemoveLayoutReference(Item.Name);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SAVE:
                    if (m_LayoutManager != null)
                        m_LayoutManager.SaveLayout(Item.Name);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SAVE_AS:
                    if (m_LayoutManager != null)
                        m_LayoutManager.SaveLayoutAs(Item.Name);
                    break;

                #endregion layout reference context menu commands
                #region start of experiment context menu commands
                // Pool activation and save results work on the measurement manager as a whole and
                // ignore Item.
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_M_REFERENCE_FROM_POOL:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.ActivateMeasurementFromPool();
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_M_SAVE_RESULTS:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.SaveMeasurement();
                    break;
                #endregion experiment context menu
                #region start of measurement context menu commands
                // Open, configuration, close and remove each pass Item.Name to the measurement
                // manager. Close and remove both use CloseOptions.CLOSENORMAL.
                case (int)ContextMenuCommandID.CMDID_EXP_OPEN_M_REFERENCE:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.OpenMeasurement(Item.Name);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_M_CONFIGURATION:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.ShowMeasurementExpConfDialog(Item.Name);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_CLOSE_M_REFERENCE:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.CloseMeasurement(Item.Name, CloseOptions.CLOSENORMAL);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_REMOVE_M_REFERENCE:
                    if (m_MeasurementManager != null)
                        m_MeasurementManager.RemoveMeasurementReference(Item.Name, CloseOptions.CLOSENORMAL);

                    break;

                #endregion Measurement context menu commands
                #region start of experiment context menu commands
                // Start and stop trigger cases share one trigger manager and differ only in the
                // TriggerType argument. The remove, save and save-as cases also pass Item.Name;
                // the pool and new cases do not.
                case (int)ContextMenuCommandID.CMDID_EXP_REMOVE_START_TRIGGER_REFERENCE:
                    if (m_TriggerManager != null)
                        m_TriggerManager.RemoveTriggerReference(Item.Name, TriggerType.StartTrigger);
                    break;

                case (int)ContextMenuCommandID.CMDID_EXP_ADD_START_T_REFERENCE_FROM_POOL:
                    if (m_TriggerManager != null)
                       m_TriggerManager.ActivateTriggerFromPool(TriggerType.StartTrigger);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_START_TRIGGER:
                    if (m_TriggerManager != null)
                        m_TriggerManager.SaveTrigger(Item.Name,TriggerType.StartTrigger);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_START_TRIGGER_AS:
                    {
                        if (m_TriggerManager != null)
                            m_TriggerManager.SaveTriggerAs(Item.Name,TriggerType.StartTrigger);

                    }
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_NEW_START_TRIGGER:
                    if (m_TriggerManager != null)
                        m_TriggerManager.NewTriggerRuleFromRestictedFileDialog(TriggerType.StartTrigger);
                    break;
 #endregion experiment context menu
                #region start of experiment context menu
                case (int)ContextMenuCommandID.CMDID_EXP_REMOVE_STOP_TRIGGER_REFERENCE:
                    if (m_TriggerManager != null)
                        m_TriggerManager.RemoveTriggerReference(Item.Name, TriggerType.StopTrigger);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_ADD_STOP_T_REFERENCE_FROM_POOL:
                    if (m_TriggerManager != null)
                        m_TriggerManager.ActivateTriggerFromPool(TriggerType.StopTrigger);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_STOP_TRIGGER:
                    if (m_TriggerManager != null)
                        m_TriggerManager.SaveTrigger(Item.Name, TriggerType.StopTrigger);
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_SAVE_STOP_TRIGGER_AS:
                    {
                        if (m_TriggerManager != null)
                            m_TriggerManager.SaveTriggerAs(Item.Name, TriggerType.StopTrigger);

                    }
                    break;
                case (int)ContextMenuCommandID.CMDID_EXP_NEW_STOP_TRIGGER:
                    if (m_TriggerManager != null)
                        m_TriggerManager.NewTriggerRuleFromRestictedFileDialog(TriggerType.StopTrigger);
                    break;
                #endregion experiment context menu
                #region start of  context menu commands
                 // Shows the properties dialog of whichever layout configuration is currently
                 // active, not one chosen through Item. Nothing happens when no configuration is
                 // active.
                 case (int)ContextMenuCommandID.CMDID_EXP_PROPERTIES:
                    if (m_LayoutConfigurationManager != null && m_LayoutConfigurationManager.ActiveLayoutConfiguration != null)
                        m_LayoutConfigurationManager.ActiveLayoutConfiguration.ShowPropertiesDialog();
                     break;
                case (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_PROPERTY:
                     if (m_LayoutManager != null && m_LayoutManager.FindLayout(Item.Name) != null && m_LayoutManager.FindLayout(Item.Name).IsOpen)
                     { }
                    break;
                 // Acts on the manager's active start trigger rule, and only when that rule exists
                 // and is open. The clicked item's name plays no part.
                 case (int)ContextMenuCommandID.CMDID_EXP_START_TRIGGER_PROPERTY:
                    if (m_TriggerManager != null && m_TriggerManager.ActiveStartTriggerRule != null && m_TriggerManager.ActiveStartTriggerRule.IsOpen)
                        m_TriggerManager.ActiveStartTriggerRule.ShowPropertiesDialog();
                    break;
                // Same rule as the start trigger properties case, applied to the active stop
                // trigger rule.
                case (int)ContextMenuCommandID.CMDID_EXP_STOP_TRIGGER_PROPERTY:
                    if (m_TriggerManager != null && m_TriggerManager.ActiveStopTriggerRule != null && m_TriggerManager.ActiveStopTriggerRule.IsOpen)
                        m_TriggerManager.ActiveStopTriggerRule.ShowPropertiesDialog();
                    break;
                #endregion
                default:
                    break;
            }


        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Only drops references. The collaborators themselves are not disposed here, and a second
        /// call just assigns null again. Afterwards ActiveProject and ActiveExperiment return null,
        /// and every menu command becomes a no-op.
        /// </summary>
        public void Dispose()
        {
            m_ProjectManager = null;
            m_MDLDProjectManagerAdapter = null;
            m_SerializationHelper = null;
            m_RestrictedFileDialogProvider = null;
            m_MessageWrapper = null;
            m_XDeskLayouter = null;
            m_MeasurementManager = null;
            m_LayoutManager = null;
            m_LayoutConfigurationManager = null;
            m_TriggerSerializer = null;
            m_TriggerManager = null;
            m_DataAcquisitionManager = null;
        }

        #endregion

        #region Implementation of IDSProjectExperimentSupport

        /// <summary>
        /// Host entry point for a chosen menu command. It forwards the item and ID unchanged, so
        /// all routing rules live in CallCommandSpecificMethods.
        /// </summary>
        public void Command(IDSNavigatorItem Item, int CommandID)
        {
            CallCommandSpecificMethods(Item, CommandID);
        }

        /// <summary>
        /// Returns S_FALSE, which is 1, on every path. It acts only when no layout configuration is
        /// active and the item's Scope is DSSCOPE_STREAM. In that case, if the item carries the
        /// alias flag, or its name equals one of the two folder-name resources, the node's alias
        /// property is changed through the project manager adapter. It reads the layout
        /// configuration manager without a null check, so that manager must be set.
        /// </summary>
        public int InsertItem(IDSNavigatorItem Item, IDSNavigatorItem ParentItem, int Flags)
        {
            if ((m_LayoutConfigurationManager.ActiveLayoutConfiguration == null) &&
                (Item.Scope == (int)DSItemScope.DSSCOPE_STREAM))
            {
                // take care only of PlotManager item in order to prevent recursion while adding a item to a layout configuration
                if (((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) ||
                    (Item.Name == Resources.IDS_DIR_EXP_MEASUREMENTS) ||
                    (Item.Name == Resources.IDS_DIR_EXP_LAOYUTS))
                {
                    // The node is addressed by Item.Name only. Two nodes with the same name would
                    // both match whatever the adapter looks up by that name.
                    m_MDLDProjectManagerAdapter.ModifyNodeProperties(Item.Name,DsENodeProperties.DsNPFlagAlias,false,true);
                }
            }
            return (int)HRESULT.S_FALSE;
        }

        /// <summary>
        /// Builds the context menu for one navigator item as three parallel lists plus a default
        /// ID. When the excluded bit is set, empty lists come back. Otherwise
        /// helper.InternalItemType picks a builder. Folder nodes always get their menu, while
        /// layout configuration, measurement, layout and trigger nodes get one only when they carry
        /// the alias flag. Every unmatched path returns the empty lists created here, with Default
        /// 0.
        /// </summary>
        public void ProvideCommands(IDSNavigatorItem Item, out IStrings Commands, out ILongs IDs, out ILongs Keys, out int Default)
        {
            // These empty lists are the fallback. A chosen builder replaces them through its out
            // parameters with lists it creates itself.
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            int defaultValue = 0;            
            
            // The helper wraps the item and supplies InternalItemType, the only property the
            // switch below reads.
            ProjectItemHelper helper = new ProjectItemHelper(Item);

            // Example: an item whose Flags include the 1024 bit alongside other bits masks to
            // exactly ExcludedItemFlag, so the switch is skipped and no entries are offered.
            if((Item.Flags & ExcludedItemFlag) != ExcludedItemFlag)
            {
                //in case of experiment context menu
                switch (helper.InternalItemType)
                {
                    #region experiment context menu
                    // A simulation result node gets the new and from-pool layout configuration
                    // entries.
                    case MdldItemType.MDLDITEM_SIM_RES:
                        {
                            CreateSimulationResultContextMenu(out localCommand,out localID,out localKey,out defaultValue);
                        }
                        break;
                
                    #endregion experiment context menu
                    #region project context menu
                    // The four experiment folder nodes each get a menu with no alias check,
                    // because they are not references.
                    case MdldItemType.MDLDITEM_EXP_LAYOUTS:
                        {
                            CreateExperimentLayoutsContextMenu(out localCommand,out localID,out localKey,out defaultValue);
                        }
                        break;
                    case MdldItemType.MDLDITEM_EXP_MEASUREMENTS:
                        {                
                            CreateExperimentMeasurementContextMenu(out localCommand, out localID, out localKey, out defaultValue);
                        }
                        break;
                    case MdldItemType.MDLDITEM_EXP_STRIGGERS:
                        {   
                            CreateStartTriggerContextMenu(out localCommand, out localID, out localKey, out defaultValue);
                        }
                        break;
                    case MdldItemType.MDLDITEM_EXP_STOPTRIGGERS:
                        {                            
                            CreateStopTriggerContextMenu(out localCommand, out localID, out localKey, out defaultValue);
                        }
                        break;
                    #endregion experiment context menu
                    #region experiment reference context menu
                    //in case of reference
                    case MdldItemType.MDLDITEM_LAYOUTCONFIGURATION:
                        {
                            // A layout configuration item without the alias flag falls through
                            // with the empty lists, so only alias-flagged items get this menu. The
                            // same test guards the measurement, layout and both trigger cases
                            // below.
                            if((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS)
                            {
                                CreateReferencedLayoutConfigurationContextMenu(out localCommand,out localID,out localKey,out defaultValue);
                            }
                        }
                        break;
                    case MdldItemType.MDLDITEM_MEASUREMENT:
                        {
                            if((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS)
                            {
                                // The measurement, layout and trigger builders receive Item.Name,
                                // because the entry states depend on that named object. The layout
                                // configuration builder checks the active configuration instead.
                                CreateReferencedMeasurementContextMenu(out localCommand,out localID,out localKey,out defaultValue,Item.Name);
                            }
                        }
                        break;
                    case MdldItemType.MDLDITEM_LAYOUT:
                        {
                            if ((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS)
                            {
                                CreateReferencedLayoutContextMenu(out localCommand,out localID,out localKey,out defaultValue,Item.Name);
                            }
                        }
                        break;
                    case MdldItemType.MDLDITEM_EXP_STARTTRIGGER:
                        {
                            if ((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS)
                            {
                                CreateReferencedStartTriggerContextMenu( out localCommand, out localID, out localKey, out defaultValue,Item.Name);
                            }                            
                        }
                        break;
                    case MdldItemType.MDLDITEM_EXP_STOPTRIGGER:
                        {
                            if ((Item.Flags & (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS) == (int)DSItemFlags.DSITEMFLAG_NAV_ALIAS)
                            {
                                CreateReferencedStopTriggerContextMenu(out localCommand, out localID, out localKey, out defaultValue,Item.Name);
                            }                            
                        }
                        break;                        
                    #endregion experiment reference context menu
                    default:
                        break;
                }

            }
            // Assigning the out parameters last ensures they are set on every path, including the
            // excluded and unmatched ones.
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
            Default = defaultValue;
        }

        /// <summary>
        /// Offers no menu for a multiple selection. All outputs are null and Default is 0, whereas
        /// ProvideCommands returns empty lists.
        /// </summary>
        public void ProvideCommandsMultipleItems(IUnknowns Items, out IStrings Commands, out ILongs IDs, out ILongs Keys, out int Default)
        {
            Commands = null;
            IDs = null;
            Keys = null;
            Default = 0;
        }

        /// <summary>
        /// No wizard pages are contributed; both outputs are null.
        /// </summary>
        public void ProvideWizardPages(WizardType Purpose, out IUnknowns PPGObjects, out ILongs Priorities)
        {
            PPGObjects = null;
            Priorities = null;	
        }

        /// <summary>
        /// Reports no implicitly dependent files by returning null for every item.
        /// </summary>
        public IStrings QueryImplicitlyDependentFiles(IDSNavigatorItem Item)
        {
            return null;
        }

        /// <summary>
        /// Both stream read hooks are empty, so nothing is loaded from Stream for the experiment or
        /// the project.
        /// </summary>
        public void ReadExperimentInformation(IDSSerialize Stream)
        {
        }

        public void ReadProjectInformation(IDSSerialize Stream)
        {
        }

        /// <summary>
        /// Returns S_OK for every file name without acting on it.
        /// </summary>
        public int ReleaseFileForExternalUse(string FileName)
        {
            return (int)HRESULT.S_OK; 
        }

        /// <summary>
        /// Nothing is reloaded for any item.
        /// </summary>
        public void ReloadItemData(IDSNavigatorItem Item)
        {
            
        }

        /// <summary>
        /// Decides whether a navigator item may be removed, and deletes its backing file when
        /// allowed. The result is S_FALSE (1) when returnValue ends up true, and S_OK (0)
        /// otherwise. Folder nodes set returnValue without touching files. STARTTRIGGERS nodes
        /// delete without asking. The individual layout, configuration, measurement and trigger
        /// items first go through MayItemBeRemoved, which submits a message and can refuse.
        /// </summary>
        public int RemoveItem(IDSNavigatorItem Item)
        {
            bool returnValue = false;
            bool hideItem = false;
            string itemName = Item.Name;
            string itemStoragePath = Item.StoragePath;
            // The backing file path joins the storage path and the name with a backslash. For
            // example, StoragePath "Exp\Layouts" and Name "Main" give "Exp\Layouts\Main".
            string fileName = itemStoragePath + "\\" + itemName;
            

            ProjectItemHelper helper = new ProjectItemHelper(Item);
            switch (helper.InternalItemType)
            {
                // The four experiment folder nodes always yield S_FALSE and never delete anything.
                case MdldItemType.MDLDITEM_EXP_LAYOUTS:
                case MdldItemType.MDLDITEM_EXP_MEASUREMENTS:
                case MdldItemType.MDLDITEM_EXP_STRIGGERS:
                case MdldItemType.MDLDITEM_EXP_STOPTRIGGERS:
                    returnValue = true;
                    break;
                // Sets both flags without calling MayItemBeRemoved, so the file at fileName is
                // deleted with no reference check or confirmation whenever it exists.
                case MdldItemType.MDLDITEM_STARTTRIGGERS:
                    returnValue = true;
                    hideItem = true;
                    break;
                //Remove exp. layout
                case MdldItemType.MDLDITEM_LAYOUT:
                     // A layout has a second file besides the one at fileName.
                     // Path.ChangeExtension turns "Main" or "Main.xyz" into "Main.cdc". The
                     // serialization helper then makes that a relative layout file path, which the
                     // project manager adapter removes. This removal runs once approval is given,
                     // even when the file at fileName does not exist.
                     hideItem = MayItemBeRemoved(Item);
                     if (hideItem)
                     {
                         string layoutName = Path.ChangeExtension(itemName, ".cdc");
                         string layoutFileName = m_SerializationHelper.GenerateRelativeFilePath(FileTypes.Layout, layoutName, null);
                         m_MDLDProjectManagerAdapter.RemoveFile(layoutFileName);
                     }
                    break;
                case MdldItemType.MDLDITEM_LAYOUTCONFIGURATION:
                    // Configuration, measurement and trigger items depend only on
                    // MayItemBeRemoved; no extra files are removed for them.
                    hideItem = MayItemBeRemoved(Item);
                    break;
                case MdldItemType.MDLDITEM_MEASUREMENT:
                    hideItem = MayItemBeRemoved(Item);
                    break;
                case MdldItemType.MDLDITEM_EXP_STARTTRIGGER:
                    hideItem = MayItemBeRemoved(Item);
                    break;
                case MdldItemType.MDLDITEM_EXP_STOPTRIGGER:
                    hideItem = MayItemBeRemoved(Item);
                    break;
                default:
                    break;
            }

            // Deletion runs only after approval and only when the file exists. With approval but
            // no file, returnValue stays false for these item types and the result is S_OK. A
            // failed delete is reported through the message wrapper but still sets returnValue, so
            // the result is S_FALSE.
            if ((hideItem) && (File.Exists(fileName) == true))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    // The message carries the item name and the exception text. The exception is
                    // not rethrown.
                    m_MessageWrapper.Submit(new IDS_FILE_DELETE_FAILED(itemName,ex.Message));
                }
                returnValue = true;
            }

            // returnValue true maps to S_FALSE and false maps to S_OK.
            if (returnValue == true)
            {
                return (int)HRESULT.S_FALSE;
            }
            else
            {
                return (int)HRESULT.S_OK;
            }

            

        }

        /// <summary>
        /// Writes nothing to Stream. Instead it saves the active layout configuration through its
        /// manager, and only when a configuration is active.
        /// </summary>
        public void SaveExperimentInformation(IDSSerialize Stream)
        {
            //Store the file only if the current exp. config. is activated
            if(m_LayoutManager!=null && m_LayoutConfigurationManager.ActiveLayoutConfiguration != null)
                m_LayoutConfigurationManager.SaveConfiguration();            
        }

        /// <summary>
        /// SaveItemData and SaveProjectInformation are empty, so per-item and project-level saving
        /// produce nothing here.
        /// </summary>
        public void SaveItemData(IDSNavigatorItem Item)
        {
            
        }

        public void SaveProjectInformation(IDSSerialize Stream)
        {
            
        }

        #endregion

        #region Implementation of IDSNavigatorItemDragDropSupport

        /// <summary>
        /// Lets every item be dragged by returning S_OK unconditionally.
        /// </summary>
        public int CanDragItem(IDSNavigatorItem DragSource)
        {
            return (int)HRESULT.S_OK;
        }

        /// <summary>
        /// Returns S_FALSE (1) only when the drop target lacks the excluded bit and its helper
        /// accepts a link of the drag source's item type. Every other pair returns S_OK (0). For
        /// example, a target whose Flags contain 1024 returns S_OK before any helper is built.
        /// </summary>
        public int CanDropItem(IDSNavigatorItem DragSource, IDSNavigatorItem DropTarget)
        {
            int returnValue = (int)HRESULT.S_OK;
            if ((DropTarget.Flags & ExcludedItemFlag) == 0)
            {
                ProjectItemHelper dragHelper = new ProjectItemHelper(DragSource);
                ProjectItemHelper dropHelper = new ProjectItemHelper(DropTarget);
                if (dropHelper.AcceptsLinkOfType(dragHelper.InternalItemType))
                {
                    returnValue = (int)HRESULT.S_FALSE;
                }
            }
            return returnValue;  
        }

        /// <summary>
        /// Activates the dragged item by name in its own manager, and opens it only when activation
        /// returns true. DropTarget and Action are not read. Item types without a case are ignored.
        /// The managers are called without null checks, so they must be set when a drop happens.
        /// </summary>
        public void ItemDropped(IDSNavigatorItem DragSource, IDSNavigatorItem DropTarget, int Action)
        {
            ProjectItemHelper helper = new ProjectItemHelper(DragSource);
            switch (helper.InternalItemType)
            {
                case MdldItemType.MDLDITEM_LAYOUTCONFIGURATION:
                    {
                        // Passes true as the second argument. ExperimentActionFinished passes
                        // false to the same method.
                        if (m_LayoutConfigurationManager.ActivateLayoutConfiguration(DragSource.Name, true))
                        {
                            m_LayoutConfigurationManager.OpenConfiguration();                            
                        }  
                    }                    
                    break;
                case MdldItemType.MDLDITEM_LAYOUT:
                    {
                        if (m_LayoutManager.ActivateLayout(DragSource.Name))
                        {
                            m_LayoutManager.OpenLayout(DragSource.Name);
                        }
                    }
                    break;
                case MdldItemType.MDLDITEM_MEASUREMENT:
                    {
                        if (m_MeasurementManager.ActivateMeasurement(DragSource.Name))
                        {
                            m_MeasurementManager.OpenMeasurement(DragSource.Name);
                        }

                    }
                    break;
                case MdldItemType.MDLDITEM_EXP_STARTTRIGGER:
                    {
                        // Start and stop triggers go through the same trigger manager calls and
                        // are told apart only by TriggerType.
                        if (m_TriggerManager.ActivateTrigger(DragSource.Name, TriggerType.StartTrigger))
                        {
                            m_TriggerManager.OpenTrigger(DragSource.Name,TriggerType.StartTrigger);
                        }
                    }
                    break;
                case MdldItemType.MDLDITEM_EXP_STOPTRIGGER:
                    {
                        if (m_TriggerManager.ActivateTrigger(DragSource.Name,TriggerType.StopTrigger))
                        {
                            m_TriggerManager.OpenTrigger(DragSource.Name,TriggerType.StopTrigger);
                        }
                    }
                    break;
                                                
                default:
                    break;
            }
        }

        /// <summary>
        /// No drop menu is offered: outputs are null and Default is 0.
        /// </summary>
        public void ProvideDropContextMenu(IDSNavigatorItem DragSource, IDSNavigatorItem DropTarget, out IStrings Commands, out ILongs IDs, out int Default)
        {
            Commands = null;
            IDs = null;
            Default = 0;

        }

        #endregion

        #region Implementation of IDSProjectExperimentUpdateObserver

        /// <summary>
        /// ExperimentUpdated, ProjectUpdated and ProjectUpdating have empty bodies; only
        /// ExperimentUpdating reacts.
        /// </summary>
        public void ExperimentUpdated(IDSExperiment Experiment, UpdateReason Reason)
        {            
        }

        /// <summary>
        /// Only UPDATEREASON_CLOSE is handled. It closes the layout configuration with
        /// CLOSEEXPERIMENT; every other reason is ignored.
        /// </summary>
        public void ExperimentUpdating(IDSExperiment Experiment, UpdateReason Reason)
        {
            if (Reason == UpdateReason.UPDATEREASON_CLOSE)
            {
                if (m_LayoutConfigurationManager != null)
                    m_LayoutConfigurationManager.CloseConfiguration(CloseOptions.CLOSEEXPERIMENT);
            }
        }

        public void ProjectUpdated(IDSProject Project, UpdateReason Reason)
        {            
        }
        
        public void ProjectUpdating(IDSProject Project, UpdateReason Reason)
        {            
        }

        /// <summary>
        /// Reacts only to UPDATEREASON_NEW. It reads the experiment's active layout configuration
        /// file from the project manager adapter and lets the serialization helper turn it into a
        /// file name with the layout configuration extension. When that name is non-empty, it
        /// activates the configuration. The return value is Convert.ToInt32(false), which is 0, for
        /// every reason and every Turn.
        /// </summary>
        public int ExperimentActionFinished(IDSExperiment experiment, UpdateReason reason, int Turn)
        {
            if (reason == UpdateReason.UPDATEREASON_NEW)
            {
                {
                    string activeLayoutConfigurationFile = m_MDLDProjectManagerAdapter.GetActiveContent(DSExperimentContentType.MDLDITEM_LAYOUTCONFIGURATION);
                    string layoutName = m_SerializationHelper.FileNameWithExtension(activeLayoutConfigurationFile, FileTypes.LayoutConfiguration, true);
                    // An empty or null name, for example when no configuration is recorded, skips
                    // activation altogether.
                    if (!string.IsNullOrEmpty(layoutName))
                    {
                        // Batch mode is switched on just around the activation and off straight
                        // after, so the two EnableBatchMode calls must stay paired.
                        m_MessageWrapper.EnableBatchMode(true);
                        m_LayoutConfigurationManager.ActivateLayoutConfiguration(layoutName,false);
                        m_MessageWrapper.EnableBatchMode(false);
                    }
                }
            }
            return Convert.ToInt32(false);
        }

        #endregion

        #region Creates special context menu entries

        /// <summary>
        /// Menu for a simulation result node: new layout configuration and activate from pool. Both
        /// have positive IDs and key 0, and the default is 0. Each entry adds its ID, label and
        /// key, so index i of all three lists describes one entry.
        /// </summary>
        private void CreateSimulationResultContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
            #region create layout configuration entry in the context menu
            
            int cmdLC = (int)ContextMenuCommandID.CMDID_EXP_NEW_LC;
            // Labels are read from the resource table under the same key as the command ID name.
            // ResourceManager.GetString returns null for a missing key, which would put a null
            // label into the list.
            string newLC = Resources.ResourceManager.GetString("CMDID_EXP_NEW_LC");
            int keyLC = 0;
            localID.Add(cmdLC);
            localCommand.Add(newLC);
            localKey.Add(keyLC);

            int cmdActivateLC = (int)ContextMenuCommandID.CMDID_EXP_ACTIVATE_LC_FROM_POOL;
            string activateLC = Resources.ResourceManager.GetString("CMDID_EXP_ACTIVATE_LC_FROM_POOL");
            int keyActivateLC = 0;
            localID.Add(cmdActivateLC);
            localCommand.Add(activateLC);
            localKey.Add(keyActivateLC);

            #endregion
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// active is true only when a layout configuration is active and open; the state read is
        /// that of the active configuration. Open is negated when active. Save, save as, close and
        /// properties are negated when not active. Remove reference is always positive. For
        /// example, an active open configuration yields -OPEN_LC, REMOVE, SAVE, SAVE_AS, CLOSE and
        /// PROPERTIES. Default stays OPEN_LC even when that entry's ID was negated.
        /// </summary>
        private void CreateReferencedLayoutConfigurationContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            #region create layout configuration entry in the context menu

            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();

            defaultValue = (int)ContextMenuCommandID.CMDID_EXP_OPEN_LC;
            bool active = false;
            if (m_LayoutConfigurationManager.ActiveLayoutConfiguration != null)
            {
                active = m_LayoutConfigurationManager.ActiveLayoutConfiguration.IsOpen;
            }

            int cmdOpenLC = (int)ContextMenuCommandID.CMDID_EXP_OPEN_LC;
            string openLC = Resources.ResourceManager.GetString("CMDID_EXP_OPEN_LC");
            int keyOpenLC = 0;
            
            if (active)
            {
                localID.Add(-cmdOpenLC);
                
            }
            else
            {
                localID.Add(cmdOpenLC);
                
            }
            localCommand.Add(openLC);
            localKey.Add(keyOpenLC);

            int cmdRemoveLCRef = (int)ContextMenuCommandID.CMDID_EXP_REMOVE_LC_REFERENCE;
            string removeLCRef = Resources.ResourceManager.GetString("CMDID_EXP_REMOVE_LC_REFERENCE");
            int keyRemoveLCRef = 0;
            localID.Add(cmdRemoveLCRef);
            localCommand.Add(removeLCRef);
            localKey.Add(keyRemoveLCRef);

            int cmdSaveLC = (int)ContextMenuCommandID.CMDID_EXP_SAVE_LC;
            string saveLC = Resources.ResourceManager.GetString("CMDID_EXP_SAVE_LC");
            int keySaveLC = 0;
            if (active)
            {
                localID.Add(cmdSaveLC);
            }
            else
            {
                localID.Add(-cmdSaveLC);
            }
            
            localCommand.Add(saveLC);
            localKey.Add(keySaveLC);

            int cmdSaveAsLC = (int)ContextMenuCommandID.CMDID_EXP_SAVE_LC_AS;
            string saveAsLC = Resources.ResourceManager.GetString("CMDID_EXP_SAVE_LC_AS");
            int keySaveAsLC = 0;
            if (active)
            {
                localID.Add((int)ContextMenuCommandID.CMDID_EXP_SAVE_LC_AS);
            }
            else
            {
                localID.Add(-cmdSaveAsLC);
            }
            localCommand.Add(saveAsLC);
            localKey.Add(keySaveAsLC);

            int cmdCloseConfigFile = (int)ContextMenuCommandID.CMDID_EXP_CLOSE_LC_REFERENCE;
            string closeConfigFile = Resources.ResourceManager.GetString("CMDID_EXP_CLOSE_LC_REFERENCE");
            int keyCloseConfigFile = 0;
            if (active)
            {
                localID.Add(cmdCloseConfigFile);
            }
            else
            {
                localID.Add(-cmdCloseConfigFile);
            }
            localCommand.Add(closeConfigFile);
            localKey.Add(keyCloseConfigFile);

            int cmdPropertiesLC = (int)ContextMenuCommandID.CMDID_EXP_PROPERTIES;
            string propertiesLC = Resources.ResourceManager.GetString("CMDID_EXP_PROPERTIES");
            int keyPropertiesLC = 0;
            if (active)
            {
                localID.Add(cmdPropertiesLC);
            }
            else
            {
                localID.Add(-cmdPropertiesLC);
            }
            localCommand.Add(propertiesLC);
            localKey.Add(keyPropertiesLC);
            
            #endregion
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// Five folder-level entries, all positive with key 0 and default 0: four new layouts by
        /// grid shape, then add from pool.
        /// </summary>
        private void CreateExperimentLayoutsContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
            #region special context menu commands
            int cmdAddNewLayout1x1 = (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_1X1;
            string addNewLayout1x1 = Resources.ResourceManager.GetString("CMDID_EXP_ADD_NEW_L_1X1");
            int keyAddNewLayout1x1 = 0;
            localID.Add(cmdAddNewLayout1x1);
            localCommand.Add(addNewLayout1x1);
            localKey.Add(keyAddNewLayout1x1);

            int cmdAddNewLayout1x2 = (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_1X2;
            string addNewLayout1x2 = Resources.ResourceManager.GetString("CMDID_EXP_ADD_NEW_L_1X2");
            int keyAddNewLayout1x2 = 0;
            localID.Add(cmdAddNewLayout1x2);
            localCommand.Add(addNewLayout1x2);
            localKey.Add(keyAddNewLayout1x2);

            int cmdAddNewLayout2x1 = (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_2X1;
            string addNewLayout2x1 = Resources.ResourceManager.GetString("CMDID_EXP_ADD_NEW_L_2X1");
            int keyAddNewLayout2x1 = 0;
            localID.Add(cmdAddNewLayout2x1);
            localCommand.Add(addNewLayout2x1);
            localKey.Add(keyAddNewLayout2x1);

            int cmdAddNewLayout2x2 = (int)ContextMenuCommandID.CMDID_EXP_ADD_NEW_L_2X2;
            string addNewLayout2x2 = Resources.ResourceManager.GetString("CMDID_EXP_ADD_NEW_L_2X2");
            int keyAddNewLayout2x2 = 0;
            localID.Add(cmdAddNewLayout2x2);
            localCommand.Add(addNewLayout2x2);
            localKey.Add(keyAddNewLayout2x2);

            int cmdNewLayoutFromPool = (int)ContextMenuCommandID.CMDID_EXP_ADD_L_REFERENCE_FROM_POOL;
            string newLayoutFromPool = Resources.ResourceManager.GetString("CMDID_EXP_ADD_L_REFERENCE_FROM_POOL");
            int keyNewLayoutFromPool = 0;
            localID.Add(cmdNewLayoutFromPool);
            localCommand.Add(newLayoutFromPool);
            localKey.Add(keyNewLayoutFromPool);
            #endregion special context menu commands
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// Looks the named layout up once. A null result counts as a closed layout with a hidden
        /// grid. Default starts at -1 and is then replaced by the show command's positive ID,
        /// whatever sign that entry has in the list. Here labels and keys are added before IDs, but
        /// each entry still adds exactly one of each, so the three lists stay aligned.
        /// </summary>
        private void CreateReferencedLayoutContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue, string layoutName)
        {
            #region create layout entry in the context menu
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = -1;

            ILayout layout = m_LayoutManager.FindLayout(layoutName);

            #region connect the layout configuration
            int cmdConnectLayout = (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SHOW;
            bool layoutOpen = false;
            if (layout != null)
            {
                layoutOpen = layout.IsOpen;
            }
            string connectLayout = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_SHOW");
            int keyConnectLayout = 0;
            localCommand.Add(connectLayout);
            localKey.Add(keyConnectLayout);

            if (layoutOpen)
            {
                localID.Add(cmdConnectLayout);

            }
            else
            {
                localID.Add(-cmdConnectLayout);
            }
            // The default is positive even when the show entry above was added with a negated ID.
            defaultValue = cmdConnectLayout;


            #endregion connect the layout configuration

            #region show/hide grid
            int cmdShowHideGrid = (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_GRID_SHOW;
            string showGrid = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_GRID_SHOW");
            string hideGrid = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_GRID_HIDE");
            int keyShowHideGrid = 0;
            bool gridVisible = false;
            if (layout != null)
            {
                gridVisible = layout.GridVisible;
            }
            // One entry whose label follows the grid state: a visible grid shows the hide text and
            // a hidden grid shows the show text. Its ID is positive only while the layout is open,
            // which matches the handler's own open check.
            localCommand.Add(gridVisible ? hideGrid : showGrid);
            localKey.Add(keyShowHideGrid);
            localID.Add(layoutOpen ? cmdShowHideGrid : -cmdShowHideGrid);
            #endregion show/hide grid
            
            // This flag is true only when an acquisition manager exists and its state is Stopped.
            // Remove, Save, Save As, Open and Close are negated whenever it is true.
            bool dataAcquisitionStopped = false;
            if (m_DataAcquisitionManager != null)
            {
                dataAcquisitionStopped = m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped;
            }

            #region remove Layout Reference
            // Example: an open layout while acquisition is Running gives remove +, save +, save as
            // +, open - and close +. The same layout with acquisition Stopped gives all five
            // negated.
            int cmdRemoveLReference = (int)ContextMenuCommandID.CMDID_EXP_REMOVE_L_REFERENCE;
            string removeLReference = Resources.ResourceManager.GetString("CMDID_EXP_REMOVE_L_REFERENCE");
            int keyRemoveLReference = 0;
            localCommand.Add(removeLReference);
            localKey.Add(keyRemoveLReference);
            if (!dataAcquisitionStopped)
            {
                localID.Add(cmdRemoveLReference);

            }
            else
            {
                localID.Add(-cmdRemoveLReference);
            }

            #endregion remove layout Reference
            #region save layout
            int cmdSaveLayout = (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SAVE;
            string saveLayout = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_SAVE");
            int keySaveLayout = 0;
            localCommand.Add(saveLayout);
            localKey.Add(keySaveLayout);
            if ((layoutOpen) && (!dataAcquisitionStopped))
            {
                localID.Add(cmdSaveLayout);
            }
            else
            {
                localID.Add(-cmdSaveLayout);
            }
            #endregion save layout
            #region save layout as..
            int cmdSaveLayoutAs = (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_SAVE_AS;
            string saveLayoutAs = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_SAVE_AS");
            int keySaveLayoutAs = 0;
            if ((layoutOpen) && (!dataAcquisitionStopped))
            {
                localID.Add(cmdSaveLayoutAs);
            }
            else
            {
                localID.Add(-cmdSaveLayoutAs);
            }
            localCommand.Add(saveLayoutAs);
            localKey.Add(keySaveLayoutAs);
            #endregion save layout as..
            #region show layout
            int cmdShowLayout= (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_OPEN;
            string showLayout= Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_OPEN");
            int keyShowLayout = 0;
            // Open is the inverse of save and close. It is positive only when the layout is not
            // open and acquisition is not Stopped.
            if ((!layoutOpen) && (!dataAcquisitionStopped))
            {
                localID.Add(cmdShowLayout);
            }
            else
            {
                localID.Add(-cmdShowLayout);
            }
            localCommand.Add(showLayout);
            localKey.Add(keyShowLayout);
            #endregion show layout
            #region close layout
            int cmdCloseLayout = (int)ContextMenuCommandID.CMDID_EXP_L_REFERENCE_CLOSE;
            string closeLayout = Resources.ResourceManager.GetString("CMDID_EXP_L_REFERENCE_CLOSE");
            int keyCloseLayout = 0;
            if ((layoutOpen) && (!dataAcquisitionStopped))
            {
                localID.Add(cmdCloseLayout);
            }
            else
            {
                localID.Add(-cmdCloseLayout);
            }
            localCommand.Add(closeLayout);
            localKey.Add(keyCloseLayout);
            #endregion
            #endregion create layout entry in context menu
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }
        
        /// <summary>
        /// Save results gets a positive ID only when the acquisition state is Running; any other
        /// state negates it. Add from pool is always positive. DataAcquisitionState is read without
        /// a null check, so the acquisition manager must be set here, whereas the trigger builders
        /// test for it.
        /// </summary>
        private void CreateExperimentMeasurementContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
            #region special context menu commands
            int cmdMSaveResults= (int)ContextMenuCommandID.CMDID_EXP_M_SAVE_RESULTS;
            string mSaveResults = Resources.ResourceManager.GetString("CMDID_EXP_M_SAVE_RESULTS");
            int keyMSaveResults= 0;
            if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Running)
            {
                localID.Add(cmdMSaveResults);
            }
            else
            {
                localID.Add(-cmdMSaveResults);
            }
            localCommand.Add(mSaveResults);
            localKey.Add(keyMSaveResults);

            int cmdActivateMFromPool = (int)ContextMenuCommandID.CMDID_EXP_ADD_M_REFERENCE_FROM_POOL;
            string activateMFromPool = Resources.ResourceManager.GetString("CMDID_EXP_ADD_M_REFERENCE_FROM_POOL");
            int keyActivateMFromPool = 0;
            localID.Add(cmdActivateMFromPool);
            localCommand.Add(activateMFromPool);
            localKey.Add(keyActivateMFromPool);
            #endregion special context menu commands
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// IsMeasurementOpen for the named measurement decides the signs. Open is negated when the
        /// measurement is open. Configuration and close are positive only when it is open. Remove
        /// reference is always positive. For example, a closed measurement gives +OPEN, -CONFIG,
        /// +REMOVE, -CLOSE. Default is OPEN_M_REFERENCE even when that entry is negated.
        /// </summary>
        private void CreateReferencedMeasurementContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue, string measurementName)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = (int)ContextMenuCommandID.CMDID_EXP_OPEN_M_REFERENCE;
            #region create measurement entry in the context menu
            int cmdOpenMReference = (int)ContextMenuCommandID.CMDID_EXP_OPEN_M_REFERENCE;
            string openMReference = Resources.ResourceManager.GetString("CMDID_EXP_OPEN_M_REFERENCE");
            int keyOpenMReference = 0;
            bool measurementopen = m_MeasurementManager.IsMeasurementOpen(measurementName);
            if (measurementopen)
            {
                localID.Add(-cmdOpenMReference);
            }
            else
            {
                localID.Add(cmdOpenMReference);
            }
            localCommand.Add(openMReference);
            localKey.Add(keyOpenMReference);

            int cmdMConfiguration = (int)ContextMenuCommandID.CMDID_EXP_M_CONFIGURATION;
            string mConfiguration = Resources.ResourceManager.GetString("CMDID_EXP_M_CONFIGURATION");
            int keyMConfiguration = 0;
            if (measurementopen)
            {
                localID.Add(cmdMConfiguration);
            }
            else
            {
                localID.Add(-cmdMConfiguration);
            }
            localCommand.Add(mConfiguration);
            localKey.Add(keyMConfiguration);

            int cmdRemoveMReference = (int)ContextMenuCommandID.CMDID_EXP_REMOVE_M_REFERENCE;
            string removeMReference = Resources.ResourceManager.GetString("CMDID_EXP_REMOVE_M_REFERENCE");
            int keyRemoveMReference = 0;
            localID.Add(cmdRemoveMReference);
            localCommand.Add(removeMReference);
            localKey.Add(keyRemoveMReference);


            int cmdCloseMReference = (int)ContextMenuCommandID.CMDID_EXP_CLOSE_M_REFERENCE;
            string closeMReference = Resources.ResourceManager.GetString("CMDID_EXP_CLOSE_M_REFERENCE");
            int keyCloseMReference = 0;
            if (measurementopen)
            {
                localID.Add(cmdCloseMReference);
            }
            else
            {
                localID.Add(-cmdCloseMReference);
            }
            localCommand.Add(closeMReference);
            localKey.Add(keyCloseMReference);
            #endregion create layout entry in context menu
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// With an acquisition manager present, it builds four entries. Each is negated when the
        /// state is Stopped and positive in every other state. Without the manager it adds nothing,
        /// submits an internal exception message if a message wrapper exists, and returns empty
        /// lists. Default is 0 on both paths.
        /// </summary>
        private void CreateReferencedStartTriggerContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue, string triggerName)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
           
            if (m_DataAcquisitionManager != null)
            {
// remove start trigger reference
                #region remove start trigger reference
                int cmdRemSTRef = (int)ContextMenuCommandID.CMDID_EXP_REMOVE_START_TRIGGER_REFERENCE;
                string remStRef = Properties.Resources.ResourceManager.GetString("CMDID_EXP_REMOVE_START_TRIGGER_REFERENCE");
                int keyRemStRef = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdRemSTRef);
                }
                else
                {
                    localID.Add(cmdRemSTRef);
                }
                localCommand.Add(remStRef);
                localKey.Add(keyRemStRef);
                #endregion remove start trigger reference
// save start trigger
                #region save start trigger
                int cmdSaveStart = (int)ContextMenuCommandID.CMDID_EXP_SAVE_START_TRIGGER;
                string saveStart = Properties.Resources.ResourceManager.GetString("CMDID_EXP_SAVE_START_TRIGGER");
                int keySaveStart = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdSaveStart);
                }
                else
                {
                    localID.Add(cmdSaveStart);
                }
                localCommand.Add(saveStart);
                localKey.Add(keySaveStart);
                #endregion save start trigger
// save start trigger as
                #region save start trigger as
                int cmdSaveSTAs = (int)ContextMenuCommandID.CMDID_EXP_SAVE_START_TRIGGER_AS;
                string saveSTAs = Properties.Resources.ResourceManager.GetString("CMDID_EXP_SAVE_START_TRIGGER_AS");
                int keySaveSTAs = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdSaveSTAs);
                }
                else
                {
                    localID.Add(cmdSaveSTAs);
                }
                localCommand.Add(saveSTAs);
                localKey.Add(keySaveSTAs);
                #endregion save start trigger as
// properties of start trigger
                #region properties of start trigger
                int cmdPropStart = (int)ContextMenuCommandID.CMDID_EXP_START_TRIGGER_PROPERTY;
                // The label reuses the generic properties resource, while the ID is
                // START_TRIGGER_PROPERTY. The command handler sends that ID to the active start
                // trigger rule's dialog.
                string propStart = Properties.Resources.ResourceManager.GetString("CMDID_EXP_PROPERTIES");
                int keyPropStart = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdPropStart);
                }
                else
                {
                    localID.Add(cmdPropStart);
                }
                localCommand.Add(propStart);
                localKey.Add(keyPropStart);
                #endregion properties of start trigger
            }
            else
            {
                if (m_MessageWrapper != null)
                {
                    m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION("context menu type", "ProjectExperimentAdapter", "m_DataAcquisitionManager == null"));
                }
            }
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// Follows the start trigger builder with stop trigger IDs. It applies the same Stopped
        /// rule, and returns empty lists plus the internal exception message when the acquisition
        /// manager is null.
        /// </summary>
        private void CreateReferencedStopTriggerContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue, string triggerName)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
            
            if (m_DataAcquisitionManager != null)
            {
                // remove stop trigger reference
                #region remove stop trigger reference
                int cmdRemSTRef = (int)ContextMenuCommandID.CMDID_EXP_REMOVE_STOP_TRIGGER_REFERENCE;
                string remSTRef = Properties.Resources.ResourceManager.GetString("CMDID_EXP_REMOVE_STOP_TRIGGER_REFERENCE");
                int keyRemSTRef = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdRemSTRef);
                }
                else
                {
                    localID.Add(cmdRemSTRef);
                }
                localCommand.Add(remSTRef);
                localKey.Add(keyRemSTRef);
                #endregion remove trigger reference
                // save stop trigger
                #region save stop trigger
                int cmdSaveStop = (int)ContextMenuCommandID.CMDID_EXP_SAVE_STOP_TRIGGER;
                string saveStop = Properties.Resources.ResourceManager.GetString("CMDID_EXP_SAVE_STOP_TRIGGER");
                int keySaveStop = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdSaveStop);
                }
                else
                {
                    localID.Add(cmdSaveStop);
                }
                localCommand.Add(saveStop);
                localKey.Add(keySaveStop);
                #endregion save stop trigger
                // save stop trigger as
                #region save stop trigger as
                int cmdSaveStopAs = (int)ContextMenuCommandID.CMDID_EXP_SAVE_STOP_TRIGGER_AS;
                string saveStopAs = Properties.Resources.ResourceManager.GetString("CMDID_EXP_SAVE_STOP_TRIGGER_AS");
                int keySaveStopAs = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdSaveStopAs);
                }
                else
                {
                    localID.Add(cmdSaveStopAs);
                }
                localCommand.Add(saveStopAs);
                localKey.Add(keySaveStopAs);
                #endregion save stop trigger as

                // properties of stop trigger
                #region properties of stop trigger
                int cmdPropStop = (int)ContextMenuCommandID.CMDID_EXP_STOP_TRIGGER_PROPERTY;
                // Shares the generic properties label; STOP_TRIGGER_PROPERTY routes to the active
                // stop trigger rule.
                string propStop = Properties.Resources.ResourceManager.GetString("CMDID_EXP_PROPERTIES");
                int keyPropStop = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdPropStop);
                }
                else
                {
                    localID.Add(cmdPropStop);
                }
                localCommand.Add(propStop);
                localKey.Add(keyPropStop);
                #endregion properties of stop trigger
            }
            else
            {
                if (m_MessageWrapper != null)
                {
                    m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION("context menu type", "ProjectExperimentAdapter", "m_DataAcquisitionManager == null"));
                }
            }
            
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// Start trigger folder menu: new and add from pool, both negated when the acquisition
        /// state is Stopped. A missing acquisition manager gives empty lists and the internal
        /// exception message.
        /// </summary>
        private void CreateStartTriggerContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
            #region special context menu commands
            if (m_DataAcquisitionManager != null)
            {
                int cmdNewStartTrigger = (int)ContextMenuCommandID.CMDID_EXP_NEW_START_TRIGGER;
                string newStartTrigger = Properties.Resources.ResourceManager.GetString("CMDID_EXP_NEW_START_TRIGGER");
                int keyNewStartTrigger = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdNewStartTrigger);
                }
                else
                {
                    localID.Add(cmdNewStartTrigger);
                }
                localCommand.Add(newStartTrigger);
                localKey.Add(keyNewStartTrigger);

                int cmdAddToList = (int)ContextMenuCommandID.CMDID_EXP_ADD_START_T_REFERENCE_FROM_POOL;
                string addToList = Properties.Resources.ResourceManager.GetString("CMDID_EXP_ADD_START_T_REFERENCE_FROM_POOL");
                int keyAddToList = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdAddToList);
                }
                else
                {
                    localID.Add(cmdAddToList);
                }
                localCommand.Add(addToList);
                localKey.Add(keyAddToList);
            }
            else
            {
                if (m_MessageWrapper != null)
                {
                    m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION("context menu type", "ProjectExperimentAdapter", "m_DataAcquisitionManager == null"));
                }
            }
            #endregion special context menu commands
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }

        /// <summary>
        /// Same structure and Stopped rule as the start trigger folder menu, using the stop trigger
        /// IDs and labels.
        /// </summary>
        private void CreateStopTriggerContextMenu(out IStrings Commands, out ILongs IDs, out ILongs Keys, out int defaultValue)
        {
            IStrings localCommand = new StringsClass();
            ILongs localID = new LongsClass();
            ILongs localKey = new LongsClass();
            defaultValue = 0;
           #region special context menu commands
            if (m_DataAcquisitionManager != null)
            {
                int cmdNewStopTrigger = (int)ContextMenuCommandID.CMDID_EXP_NEW_STOP_TRIGGER;
                string newStopTrigger = Properties.Resources.ResourceManager.GetString("CMDID_EXP_NEW_STOP_TRIGGER");
                int keyNewStopTrigger = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdNewStopTrigger);
                }
                else
                {
                    localID.Add(cmdNewStopTrigger);
                }
                localCommand.Add(newStopTrigger);
                localKey.Add(keyNewStopTrigger);

                int cmdAddToList = (int)ContextMenuCommandID.CMDID_EXP_ADD_STOP_T_REFERENCE_FROM_POOL;
                string addToList = Properties.Resources.ResourceManager.GetString("CMDID_EXP_ADD_STOP_T_REFERENCE_FROM_POOL");
                int keyAddToList = 0;
                if (m_DataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Stopped)
                {
                    localID.Add(-cmdAddToList);
                }
                else
                {
                    localID.Add(cmdAddToList);
                }
                localCommand.Add(addToList);
                localKey.Add(keyAddToList);
            }
            else
            {
                if (m_MessageWrapper != null)
                {
                    m_MessageWrapper.Submit(new IDS_INTERNAL_EXCEPTION("context menu type", "ProjectExperimentAdapter", "m_DataAcquisitionManager == null"));
                }
            }
            #endregion special context menu commands
            Commands = localCommand;
            IDs = localID;
            Keys = localKey;
        }
        
        #endregion
        #region method to handle remove of navigator item

        /// <summary>
        /// Returns true only when no related item is found and the delete message comes back YES.
        /// It asks the active experiment for an item via GetItem(Item, 1, 1). A non-null result
        /// submits IDS_FILE_ISREFERENCED and returns false without asking. Otherwise
        /// IDS_FILE_DELETE is submitted and its result is compared as a DialogResultCode. An active
        /// experiment must exist, since ActiveExperiment is used without a null check.
        /// </summary>
        private bool MayItemBeRemoved(IDSNavigatorItem Item)
        {
            bool returnValue = false;
            IDSNavigatorItem aliasItem = ActiveExperiment.GetItem(Item, 1, 1);
            if (aliasItem != null)
            {
                m_MessageWrapper.Submit(new IDS_FILE_ISREFERENCED(Item.Name));
            }
            else
            {
                object dialogResult = m_MessageWrapper.Submit(new IDS_FILE_DELETE(Item.Name));
                // Any DialogResultCode other than YES leaves returnValue false, so RemoveItem
                // keeps the file.
                if (DialogResultCode.YES == (DialogResultCode)dialogResult)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        #endregion
    }
}
