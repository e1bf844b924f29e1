using System;
using System.Linq;
using torneTec.Common.FrameComponent;
using torneTec.ModelDesk.BaseLibraries.AbstractionProvider.Factories;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
using torneTec.ModelDesk.ModelDeskNXFrameAccess;
using torneTec.ModelDesk.ModelDeskNXFrameAccess.Interfaces;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.Configuration;
using torneTec.ModelDesk.PlotManager.Factories;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Model;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManager.Simulation;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ModelDesk.PlotManagerInterfaces.Factories;
using torneTec.Scenario.Algorithms.FactoryManager.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using Messages = torneTec.ModelDesk.PlotManager.Messages;
using PlotManagerMessages = torneTec.ModelDesk.PlotManagerMessages;

namespace torneTec.ModelDesk.PlotManager
{
  /// <summary>
  /// PlotManagerFacade.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ProgId("torneTec.PlotManager.1")]
  [System.Runtime.InteropServices.Guid("A9F3CED0-B995-4C2F-B61B-A5C96E9C6933")]
  [System.Runtime.InteropServices.ComDefaultInterfaceAttribute(typeof(IFrameComponent))]
  public partial class PlotManagerFacade :
    IFrameComponent,
    IProjectExperimentAccess,
    ProjectExperimentInternalLib5.IDSProjectExperimentSupport,
    ProjectExperimentInternalLib5.IDSNavigatorItemDragDropSupport,
    ProjectAccessInterfaces.Interfaces.IDSProjectDataSupport3,
    ProjectAccessInterfaces.Interfaces.IDSProjectDataSupport2,
    ProjectAccessInterfaces.Interfaces.IDSProjectDataSupport,
    MDLDProjectManagerInternalLib.IDSExperimentConfigurationEvents,
    IDsSimulationResultDataSupply,
    PlotManagerInterfaces.DataSupply.IDSPlotManager,
    BaseAutomationInterfaces.Interfaces.IPlotManagerAutomationServices,
    ProjectMigrationInterfacesLib.IDsMigrationSupport,
    ProjectMigrationInterfacesLib.IDsMigrationSupportEvents
  {
    #region Private Variables
    /// <summary>Plot manager data supply implementation.</summary>
    private torneTec.ModelDesk.PlotManager.ProjectSupport.PlotManagerImpl plotManagerDataSupplyImpl = new torneTec.ModelDesk.PlotManager.ProjectSupport.PlotManagerImpl();

    /// <summary>
    /// local reference to signal selector view.
    /// </summary>
    private ISignalSelector signalSelectorView;

    /// <summary>
    /// Instance of the simulation controller.
    /// </summary>
    private ISimulationController simulationController;

    /// <summary>
    /// Instance of ProjectManagerEvents, used for registration to BOS events.
    /// </summary>
    private ProjectManagerEvents projectManagerEvents;

    /// <summary>
    /// Instance of the bridge module for the component ProjectExperimentNavigator.
    /// </summary>
    private ProjectExperimentSupportImpl projectExperimentAdapter;

    /// <summary>
    /// Adapter for parametrization. Created in Initialize and handed to the data supply, model
    /// manager and layout configuration manager. It receives the active measurement manager
    /// whenever the active layout configuration changes.
    /// </summary>
    private IMDLDParametrizationAdapter parametrizationAdapter;

    /// <summary>
    /// Instance of the SerializationHelper helper class.
    /// </summary>
    protected ISerializationHelper serializationHelper;

    /// <summary>
    /// Instance of the IMessageWrapperExt MessageManager.
    /// </summary>
    protected torneTec.ModelDesk.PlotManagerInterfaces.IMessageWrapperExt messageManager;

    /// <summary>
    /// Instance of the layout manager.
    /// </summary>
    protected ILayoutConfigurationManager layoutConfigurationManager;

    /// <summary>
    /// Instance of the trigger serializer.
    /// </summary>
    private ITriggerSerializer triggerSerializer = null;

    /// <summary>
    /// Instance of trigger edit control.
    /// </summary>
    private TriggerEditControl triggerEditControl;

    /// <summary>
    /// Instance of measurement manager.
    /// </summary>
    private IDataAcquisitionManager dataAcquisitionManager;

    /// <summary>
    /// Instance of model manager.
    /// </summary>
    private IModelManager modelManager;

    /// <summary>
    /// local reference to profile adapter.
    /// </summary>
    private ProfileAdapter profileAdapter;

    /// <summary>
    /// Instance of the frame component site.
    /// </summary>
    private IFrameComponentSite componentSite;

    private ComponentCommandManager componentCommandManager;

    private ProjectMigrationSupportImpl projectMigrationSupportImpl;
    #endregion

    #region Properties
    /// <summary>
    /// Shortcut to the path wrapper.
    /// </summary>
    private IPathWrapper Path => FactoryManager.Instance.GetFactory<IPathWrapperHolder>().Instance;

    /// <summary>
    /// Shortcut to Project Pool Adapter.
    /// </summary>
    private IProjectPoolAdapter ProjectPoolAdapter => FactoryManager.Instance.GetFactory<IProjectPoolAdapterHolder>().Instance;

    public string Name => Resources.ComponentName;

    #endregion

    #region Public Functions

    /// <summary>
    /// Init.
    /// </summary>
    public void SetSite(IFrameComponentSite site)
    {
      // Only the site reference and the lifecycle handlers are set up here. All real construction
      // is deferred to Initialize, which the site triggers through ConnectToOtherComponents.
      componentSite = site;
      componentSite.CreateUserInterface += ComponentSite_CreateUserInterface;
      componentSite.ConnectToOtherComponents += ComponentSite_ConnectToOtherComponents;
      componentSite.RemoveComponentConnections += ComponentSite_RemoveComponentConnections;

      // Registers this instance under the name "PlotManager" so other components can look it up.
      IMNXModelDeskComponentAccess modelDeskComponentAccess = new ModelDeskComponentAccess();
      modelDeskComponentAccess.Register(this, "PlotManager");
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    public void Initialize()
    {
      // Factories are registered first because later constructors and the Path and
      // ProjectPoolAdapter shortcuts resolve them from FactoryManager.
      FillFactoryManager();
      messageManager = new PlotManagerMessages.MessageManager();
      ThreadInvoker.Init();
#if WPF_HOST
      // The Signal Selector is WPF: it exists only on a host with WPF.
      signalSelectorView = new SignalSelectorView();
#endif
      // Must exist before ConnectEvents at the end of Initialize subscribes to it. Uninitialize
      // also relies on it still being set when DisconnectEvents runs first.
      projectManagerEvents = new ProjectManagerEvents();
      profileAdapter = new ProfileAdapter();
      parametrizationAdapter = new MDLDParametrizationAdapter(messageManager);
      plotManagerDataSupplyImpl.ParametrizationAdapter = parametrizationAdapter;
      migrationManager = new MigrationManager(messageManager);
      projectMigrationSupportImpl = new ProjectMigrationSupportImpl(migrationManager);
      projectManagerAdapter = new MDLDProjectManagerAdapter(messageManager, migrationManager);
      // The project manager adapter and the serialization helper reference each other. The helper
      // is built with the adapter, and the adapter only receives the helper afterwards through
      // SetSerializationHelper, so anything the adapter does before that assignment has no helper.
      serializationHelper = new SerializationHelper(projectManagerAdapter, profileAdapter);
      projectManagerAdapter.SetSerializationHelper = serializationHelper;
      triggerEditControl = new TriggerEditControl(messageManager);
      triggerSerializer = new TriggerSerializer(serializationHelper, triggerEditControl, messageManager, projectManagerAdapter);
      modelManager = new ModelManager(messageManager, parametrizationAdapter);
      simulationController = new SimulationController(modelManager, messageManager);
      dataAcquisitionManager = new DataAcquisitionManager(messageManager, modelManager, simulationController);
      // Every collaborator passed here must already be constructed. The layout configuration
      // manager is created last and then pushed back into the data acquisition manager and the
      // data supply, because those were built before it existed.
      layoutConfigurationManager = new torneTec.ModelDesk.PlotManager.Configuration.LayoutConfigurationManager(messageManager, projectManagerAdapter, serializationHelper, triggerSerializer, parametrizationAdapter, dataAcquisitionManager, triggerEditControl, projectManagerEvents, signalSelectorView);
      // Subscribe before any configuration can be activated. Otherwise the trigger and measurement
      // managers of the first active configuration would not reach the model manager, trigger
      // editor, serializer and simulation controller.
      layoutConfigurationManager.PropertyChanged += LayoutConfigurationManagerOnPropertyChanged;
      dataAcquisitionManager.LayoutConfigurationManager = layoutConfigurationManager;
      plotManagerDataSupplyImpl.LayoutConfigurationManager = layoutConfigurationManager;

      // Until this point projectExperimentAdapter is null. The navigator entry points that forward
      // to it fall back to their default results (-1, 0, null or empty lists) in that state.
      projectExperimentAdapter = new ProjectExperimentSupportImpl(projectManagerAdapter, serializationHelper, messageManager, layoutConfigurationManager);

      // Shared singleton configuration used by the visualization layer. Uninitialize resets these
      // entries to null, so the layouter loses access after teardown.
      Visualization.Layouter.Configuration.Instance.SerializationHelper = serializationHelper;
      Visualization.Layouter.Configuration.Instance.DataAcquisition = dataAcquisitionManager;

      // Create menu command handler and bind all commands to the interface functionality
      componentCommandManager = ComponentCommandManager.CreateInstance(dataAcquisitionManager, layoutConfigurationManager, projectExperimentAdapter);
      // Commands are bound to the site stored by SetSite, so SetSite must have run before
      // Initialize.
      componentCommandManager.BindCommands(componentSite);

      DSVarAccess.DsCVariableAccessManager.Instance.SetMessageWrapper(messageManager);
      // Advise is paired with the Unadvise call in DisconnectEvents during Uninitialize.
      DSVarAccess.DsCVariableAccessManager.Instance.Advise();

      messageManager.Submit(new Messages.IDS_COMPONENT_INITIALIZED(), torneTec.Common.MessageHandler.DialogResultCode.DialogResult_OK);

      // Event handlers forward to projectExperimentAdapter, which exists by now, so no experiment
      // event can arrive before its target is ready.
      ConnectEvents();

      // register project navigator component for our data type
      if (ServiceProviderAdapter.ProjectExperiment is ProjectExperimentInternalLib5.IDSComponentSupport componentSupport)
      {
        componentSupport.AddComponent(Resources.ComponentName, this);
        componentSupport.AddDragDropSupport(Resources.ComponentName, this);
      }
    }

    /// <summary>
    /// UnInitialize.
    /// </summary>
    public void Uninitialize()
    {
      // Runs first, while projectManagerEvents is still non-null, because DisconnectEvents
      // dereferences it without a null check.
      DisconnectEvents();

      if (signalSelectorView != null)
      {
        signalSelectorView.Dispose();
        signalSelectorView = null;
      }

      if (projectManagerEvents != null)
      {
        projectManagerEvents.Dispose();
        projectManagerEvents = null;
      }

      if (profileAdapter != null)
      {
        profileAdapter.Dispose();
        profileAdapter = null;
      }

      if (parametrizationAdapter != null)
      {
        parametrizationAdapter.Dispose();
        parametrizationAdapter = null;
      }

      if (projectManagerAdapter != null)
      {
        projectManagerAdapter.Dispose();
        projectManagerAdapter = null;
      }

      if (modelManager != null)
      {
        modelManager.Dispose();
        modelManager = null;
      }

      if (serializationHelper != null)
      {
        serializationHelper.Dispose();
        serializationHelper = null;
      }

      if (triggerEditControl != null)
      {
        triggerEditControl.Dispose();
        triggerEditControl = null;
      }


      if (triggerSerializer != null)
      {
        triggerSerializer.Dispose();
        triggerSerializer = null;
      }

      if (simulationController != null)
      {
        simulationController.Dispose();
        simulationController = null;
      }

      if (dataAcquisitionManager != null)
      {
        dataAcquisitionManager.Dispose();
        dataAcquisitionManager = null;
      }

      if (layoutConfigurationManager != null)
      {
        // Unsubscribe before disposing, so a property change raised during disposal does not reach
        // the handler after its collaborators have already been released above.
        layoutConfigurationManager.PropertyChanged -= LayoutConfigurationManagerOnPropertyChanged;
        layoutConfigurationManager.Dispose();
        layoutConfigurationManager = null;
      }

      if (projectExperimentAdapter != null)
      {
        projectExperimentAdapter.Dispose();
        projectExperimentAdapter = null;
      }

      if (componentCommandManager != null)
      {
        componentCommandManager.Dispose();
        componentCommandManager = null;
      }

      Visualization.Layouter.Configuration.Instance.LayoutManager = null;
      Visualization.Layouter.Configuration.Instance.SerializationHelper = null;
      Visualization.Layouter.Configuration.Instance.DataAcquisition = null;

      // Cleared last. Members that still use messageManager, such as the automation entry points,
      // would throw after this point.
      messageManager = null;
    }

    /// <summary>
    /// Registers wrapper and factory implementations in the shared FactoryManager. Any exception,
    /// including one from a factory that cannot be added, is swallowed. Registration stops at the
    /// first failure, so the factories after it are not added.
    /// </summary>
    private void FillFactoryManager()
    {
      try
      {
        // The cast requires FactoryManager.Instance to implement IFactoryManagerInternal;
        // otherwise the cast throws and is swallowed by the catch, and no factory is added.
        var factoryManager = (IFactoryManagerInternal)FactoryManager.Instance;
        factoryManager.AddFactory<IApplicationWrapperHolder>(new ApplicationWrapperHolder(), false);
        factoryManager.AddFactory<IProjectPoolAdapterHolder>(new ProjectPoolAdapterHolder(), false);
        factoryManager.AddFactory<IProgressbarProviderFactory>(new ProgressbarProviderFactory(), false);
        factoryManager.AddFactory<torneTec.ModelDesk.DialogsInterfaces.IBaseDialogViewerFactory>(new BaseDialogViewerFactory(), false);
        factoryManager.AddFactory<IFileInfoWrapperFactory>(new FileInfoWrapperFactory(), false);
        factoryManager.AddFactory<IFileWrapperHolder>(new torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.FileWrapperHolder(), false);
        factoryManager.AddFactory<IPathWrapperHolder>(new PathWrapperHolder(), false);
        factoryManager.AddFactory<IXmlWriterWrapperFactory>(new XmlWriterWrapperFactory(), false);
        factoryManager.AddFactory<ILayoutConfigurationSerializerFactory>(new LayoutConfigurationSerializerFactory(), false);
        factoryManager.AddFactory<IModelStructureFactory>(new ModelStructureFactory(), false);
      }
      catch (Exception)
      {
      }
    }
    #endregion

    #region IProjectExperimentAccess impl

    /// <summary>
    /// Can handle File event handler.
    /// </summary>
    /// <param name="fileName">Specifies the file name.</param>
    /// <param name="parentItem">Specifies the parent item.</param>
    /// <returns>The.</returns>
    public int CanHandleFile(string fileName, ProjectExperimentInternalLib5.IDSNavigatorItem parentItem)
    {
      int result = -1;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.CanHandleFile(fileName, parentItem);
      }

      return result;
    }

    /// <summary>
    /// Command event handler.
    /// </summary>
    /// <param name="item">Specifies the item.</param>
    /// <param name="commandId">Specifies the command identifier.</param>
    public void Command(ProjectExperimentInternalLib5.IDSNavigatorItem item, string commandId)
    {
      projectExperimentAdapter?.Command(item, commandId);
    }

    /// <summary>
    /// Bulk Command event handler.
    /// </summary>
    /// <param name="items">Specifies the items.</param>
    /// <param name="commandID">Specifies the command ID.</param>
    public void CommandMultipleItems(Common.DataTypes.IUnknowns items, string commandID)
    {
      projectExperimentAdapter?.CommandMultipleItems(items, commandID);
    }

    /// <summary>
    /// CreateReport event handler.
    /// </summary>
    /// <param name="displayName">Specifies the display name.</param>
    /// <param name="reportStream">Specifies the report stream.</param>
    public void CreateReport(string displayName, ProjectExperimentInternalLib5.IDSReportCollector reportStream)
    {
      projectExperimentAdapter?.CreateReport(displayName, reportStream);
    }

    /// <summary>
    /// EditReportSettings event  handler.
    /// </summary>
    /// <param name="displayName">Specifies the display name.</param>
    public string EditReportSettings(string displayName)
    {
      string result = null;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.EditReportSettings(displayName);
      }

      return result;
    }

    /// <summary>
    /// Gets the report content providers.
    /// </summary>
    /// <param name="displayNames">The display names.</param>
    /// <param name="settings">The settings.</param>
    public void GetReportContentProviders(out Common.DataTypes.IStrings displayNames, out Common.DataTypes.IStrings settings)
    {
      // Empty collections are prepared so that callers still get non-null outputs when the adapter
      // is not present.
      Common.DataTypes.IStrings returnDisplayNames = new Common.ComBase.StringsClass();
      Common.DataTypes.IStrings returnSettings = new Common.ComBase.StringsClass();

      projectExperimentAdapter?.GetReportContentProviders(out returnDisplayNames, out returnSettings);

      displayNames = returnDisplayNames;
      settings = returnSettings;
    }

    /// <summary>
    /// InsertItem event handler.
    /// </summary>
    /// <param name="item">Specifies the item.</param>
    /// <param name="parentItem">Specifies the parent item.</param>
    /// <param name="flags">Specifies the flags.</param>
    public int InsertItem(ProjectExperimentInternalLib5.IDSNavigatorItem item, ProjectExperimentInternalLib5.IDSNavigatorItem parentItem, int flags)
    {
      int result = 0;

      // A null item or parent is rejected with a result of 0 instead of being forwarded.
      if (projectExperimentAdapter != null && item != null && parentItem != null)
      {
        result = projectExperimentAdapter.InsertItem(item, parentItem, flags);
      }

      return result;
    }

    /// <summary>
    /// ProvideCommands event handler.
    /// </summary>
    /// <param name="item">Specifies the items.</param>
    /// <param name="commands">Specifies the commands.</param>
    /// <param name="ids">Specifies the ids.</param>
    /// <param name="keys">Specifies the keys.</param>
    /// <param name="default">Specifies the default.</param>
    public void ProvideCommands(ProjectExperimentInternalLib5.IDSNavigatorItem item, out Common.DataTypes.IStrings commands, out Common.DataTypes.IStrings ids, out Common.DataTypes.ILongs keys, out string @default)
    {
      commands = new Common.ComBase.StringsClass();
      ids = new Common.ComBase.StringsClass();
      keys = new Common.ComBase.LongsClass();
      @default = string.Empty;

      // For a null item the empty lists and empty default are returned rather than null outputs.
      if (item == null)
      {
        return;
      }

      projectExperimentAdapter?.ProvideCommands(item, out commands, out ids, out keys, out @default);
    }

    /// <summary>
    /// Bulk ProvideCommands event handler.
    /// </summary>
    /// <param name="items">Specifies the items.</param>
    /// <param name="commands">The commands.</param>
    /// <param name="ids">The ids.</param>
    /// <param name="keys">The keys.</param>
    /// <param name="default">The default.</param>
    public void ProvideCommandsMultipleItems(Common.DataTypes.IUnknowns items, out Common.DataTypes.IStrings commands, out Common.DataTypes.IStrings ids, out Common.DataTypes.ILongs keys, out string @default)
    {
      commands = new Common.ComBase.StringsClass();
      ids = new Common.ComBase.StringsClass();
      keys = new Common.ComBase.LongsClass();
      @default = string.Empty;

      projectExperimentAdapter?.ProvideCommandsMultipleItems(items, out commands, out ids, out keys, out @default);
    }

    /// <summary>
    /// ProvideWizardPages event handler.
    /// </summary>
    /// <param name="purpose">Specifies the purpose.</param>
    /// <param name="ppgObjects">Specifies the PPG objects.</param>
    /// <param name="priorities">Specifies the priorities.</param>
    public void ProvideWizardPages(ProjectExperimentInternalLib5.WizardType purpose, out Common.DataTypes.IUnknowns ppgObjects, out Common.DataTypes.ILongs priorities)
    {
      Common.DataTypes.IUnknowns returnPPGObjects = new Common.ComBase.UnknownsClass();
      Common.DataTypes.ILongs returnPriorities = new Common.ComBase.LongsClass();

      projectExperimentAdapter?.ProvideWizardPages(purpose, out returnPPGObjects, out returnPriorities);

      ppgObjects = returnPPGObjects;
      priorities = returnPriorities;
    }

    /// <summary>
    /// QueryImplicitlyDependentFiles event handler.
    /// </summary>
    /// <param name="item">Specifies the item.</param>
    /// <returns>The.</returns>
    public Common.DataTypes.IStrings QueryImplicitlyDependentFiles(ProjectExperimentInternalLib5.IDSNavigatorItem item)
    {
      Common.DataTypes.IStrings result = null;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.QueryImplicitlyDependentFiles(item);
      }

      return result;
    }

    /// <summary>
    /// ReadExperimentInformation event handler.
    /// </summary>
    /// <param name="stream">Specifies the stream.</param>
    public void ReadExperimentInformation(Common.Serialization.IDSSerialize stream)
    {
      projectExperimentAdapter?.ReadExperimentInformation(stream);
    }

    /// <summary>
    /// ReadProjectInformation event handler.
    /// </summary>
    /// <param name="stream">Specifies the stream.</param>
    public void ReadProjectInformation(Common.Serialization.IDSSerialize stream)
    {
      projectExperimentAdapter?.ReadProjectInformation(stream);
    }

    /// <summary>
    /// ReleaseFileForExternalUse event handler.
    /// </summary>
    /// <param name="fileName">Specifies the file name.</param>
    /// <returns>The.</returns>
    public int ReleaseFileForExternalUse(string fileName)
    {
      int result = -1;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.ReleaseFileForExternalUse(fileName);
      }

      return result;
    }

    /// <summary>
    /// ReloadItemData event handler.
    /// </summary>
    /// <param name="item">The.</param>
    public void ReloadItemData(ProjectExperimentInternalLib5.IDSNavigatorItem item)
    {
      projectExperimentAdapter?.ReloadItemData(item);
    }

    /// <summary>
    /// RemoveItem event handler.
    /// </summary>
    /// <param name="item">The.</param>
    public int RemoveItem(ProjectExperimentInternalLib5.IDSNavigatorItem item)
    {
      int result = -1;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.RemoveItem(item);
      }

      return result;
    }

    /// <summary>
    /// SaveExperimentInformation event handler.
    /// </summary>
    /// <param name="stream">Specifies the stream.</param>
    public void SaveExperimentInformation(Common.Serialization.IDSSerialize stream)
    {
      projectExperimentAdapter?.SaveExperimentInformation(stream);
    }

    /// <summary>
    /// SaveItemData.
    /// </summary>
    /// <param name="item">Specifies the item.</param>
    public void SaveItemData(ProjectExperimentInternalLib5.IDSNavigatorItem item)
    {
      projectExperimentAdapter?.SaveItemData(item);
    }

    /// <summary>
    /// SaveProjectInformation event handler.
    /// </summary>
    /// <param name="stream">Specifies the stream.</param>
    public void SaveProjectInformation(Common.Serialization.IDSSerialize stream)
    {
      projectExperimentAdapter?.SaveProjectInformation(stream);
    }
    #endregion

    #region IDSNavigatorItemDragDropSupport impl

    /// <summary>
    /// Can Drag Item event handler.
    /// </summary>
    /// <param name="dragSource">Specifies the drag source.</param>
    /// <returns>The.</returns>
    public int CanDragItem(ProjectExperimentInternalLib5.IDSNavigatorItem dragSource)
    {
      int result = 0;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.CanDragItem(dragSource);
      }

      return result;
    }

    /// <summary>
    /// CanDropItem event handler.
    /// </summary>
    /// <param name="dragSource">Specifies the source.</param>
    /// <param name="dropTarget">Specifies the item.</param>
    /// <returns>The.</returns>
    public int CanDropItem(ProjectExperimentInternalLib5.IDSNavigatorItem dragSource, ProjectExperimentInternalLib5.IDSNavigatorItem dropTarget)
    {
      int result = 0;

      if (projectExperimentAdapter != null)
      {
        result = projectExperimentAdapter.CanDropItem(dragSource, dropTarget);
      }

      return result;
    }

    /// <summary>
    /// ItemDropped event handler.
    /// </summary>
    /// <param name="dragSource">Specifies the source.</param>
    /// <param name="dropTarget">Specifies the item.</param>
    /// <param name="action">Specifies the action.</param>
    public void ItemDropped(ProjectExperimentInternalLib5.IDSNavigatorItem dragSource, ProjectExperimentInternalLib5.IDSNavigatorItem dropTarget, int action)
    {
      projectExperimentAdapter?.ItemDropped(dragSource, dropTarget, action);
    }
    #endregion

    #region IPlotManagerAutomationServices impl
    /// <summary>
    /// Automation entry point. It runs with the message manager set to automated mode so that
    /// activation shows no interactive prompts. It throws if activation fails or if the component
    /// is not initialized.
    /// </summary>
    void BaseAutomationInterfaces.Interfaces.IPlotManagerAutomationServices.Activate(string layoutConfiguration)
    {
      if (layoutConfigurationManager != null)
      {
        bool oldAutomationValue = messageManager.IsAutomated;
        messageManager.IsAutomated = true;

        // The file is looked up by name only, with any directory or extension replaced. For
        // example, "C:\\a\\Config1.lcfg" becomes "Config1.xml".
        layoutConfiguration = Path.GetFileNameWithoutExtension(layoutConfiguration) + ".xml";

        bool resultActivate;
        try
        {
          resultActivate = layoutConfigurationManager.ActivateLayoutConfiguration(layoutConfiguration, true, CloseOptions.NoSave);
        }
        finally
        {
          // Restored even if ActivateLayoutConfiguration throws, as the AutomationWrapper getter
          // restores its flag.
          messageManager.IsAutomated = oldAutomationValue;
        }

        if (!resultActivate)
        {
          throw new Exception("Activation failed");
        }
      }
      else
      {
        throw new SystemException("Internal module configuration is invalid");
      }
    }

    /// <summary>
    /// Returns null when no layout configuration is active or it could not be opened. Opening is
    /// attempted in automated mode so that no dialogs appear.
    /// </summary>
    public object AutomationWrapper
    {
      get
      {
        object result = null;
        // This dereferences layoutConfigurationManager without a null check, so it throws before
        // Initialize or after Uninitialize.
        if (layoutConfigurationManager.ActiveLayoutConfiguration != null)
        {
          bool oldAutomationValue = messageManager.IsAutomated;
          messageManager.IsAutomated = true;

          try
          {
            if (!layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen)
            {
              layoutConfigurationManager.OpenConfiguration();
            }

            // Checked again because OpenConfiguration may leave the configuration closed.
            if (layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen)
            {
              result = layoutConfigurationManager.AutomationWrapper;
            }
          }
          finally
          {
            messageManager.IsAutomated = oldAutomationValue;
          }
        }

        return result;
      }
    }
    #endregion

    #region ProjectManager Event Handler
    /// <summary>
    /// Experiment event handler.
    /// </summary>
    /// <param name="experiment">Specifies the experiment.</param>
    /// <param name="reason">Specifies the reason.</param>
    private void ProjectManagerEvents_ExperimentUpdating(ProjectExperimentInternalLib5.IDSExperiment experiment, ProjectExperimentInternalLib5.UpdateReason reason)
    {
      projectExperimentAdapter?.ExperimentUpdating(experiment, reason);
    }

    /// <summary>
    /// Experiment updated event handler.
    /// </summary>
    /// <param name="experiment">Specifies the experiment.</param>
    /// <param name="reason">Specifies the reason.</param>
    private void ProjectManagerEvents_ExperimentUpdated(ProjectExperimentInternalLib5.IDSExperiment experiment, ProjectExperimentInternalLib5.UpdateReason reason)
    {
      projectExperimentAdapter?.ExperimentUpdated(experiment, reason);
    }

    /// <summary>
    /// Experiment action finished event handler.
    /// </summary>
    /// <param name="experiment">Specifies the experiment.</param>
    /// <param name="reason">Specifies the reason.</param>
    /// <param name="turn">Specifies the turn.</param>
    private void ProjectManagerEvents_ExperimentActionFinished(ProjectExperimentInternalLib5.IDSExperiment experiment, ProjectExperimentInternalLib5.UpdateReason reason, int turn)
    {
      projectExperimentAdapter?.ExperimentActionFinished(experiment, reason, turn);
    }
    #endregion

    #region private functions
    /// <summary>
    /// Helper to register events.
    /// </summary>
    private void ConnectEvents()
    {
      projectManagerEvents.ExperimentUpdating += ProjectManagerEvents_ExperimentUpdating;
      projectManagerEvents.ExperimentUpdated += ProjectManagerEvents_ExperimentUpdated;
      projectManagerEvents.ExperimentActionFinished += ProjectManagerEvents_ExperimentActionFinished;
      projectManagerEvents.Connect();
    }

    /// <summary>
    /// Helper to unregister events.
    /// </summary>
    private void DisconnectEvents()
    {
      projectManagerEvents.ExperimentUpdating -= ProjectManagerEvents_ExperimentUpdating;
      projectManagerEvents.ExperimentUpdated -= ProjectManagerEvents_ExperimentUpdated;
      projectManagerEvents.ExperimentActionFinished -= ProjectManagerEvents_ExperimentActionFinished;
      projectManagerEvents.Disconnect();

      DSVarAccess.DsCVariableAccessManager.Instance.Unadvise();
    }

    /// <summary>
    /// Handler for PropertyChanged events of the layout configuration manager.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Change event parameters.</param>
    private void LayoutConfigurationManagerOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only a change of the active configuration matters. Every consumer of its trigger and
      // measurement managers is updated so that all of them refer to the same configuration's
      // managers.
      if (e.PropertyName == "ActiveLayoutConfiguration")
      {
        // The sender is assumed to be the layout configuration manager, since this handler is only
        // attached to it in Initialize.
        var triggerManager = ((ILayoutConfigurationManager)sender).TriggerManager;

        modelManager.TriggerManager = triggerManager;
        triggerEditControl.TriggerManager = triggerManager;

        var measureManager = ((ILayoutConfigurationManager)sender).MeasurementManager;

        parametrizationAdapter.MeasurementManager = measureManager;
        modelManager.MeasurementManager = measureManager;
        plotManagerDataSupplyImpl.MeasurementManager = measureManager;
        triggerEditControl.MeasurementManager = measureManager;
        triggerSerializer.MeasurementManager = measureManager;
        simulationController.MeasurementManager = measureManager;
        // The singleton variable access manager also follows the active measurement manager.
        DSVarAccess.DsCVariableAccessManager.Instance.SetMeasurementManager(measureManager);
      }
    }
    #endregion

    #region IDSProjectDataSupport2 Members

    /// <summary>
    /// Adds the file.
    /// </summary>
    /// <param name="filePath">The complete path of the file to add to the experiment.</param>
    /// <param name="typeFilter">The file type of the file to add. This parameter must not be DataFileType_Unknown.</param>
    /// <returns>
    /// A value of the enumeration ProjectDataSupportResult, that indicates the result status.
    /// </returns>
    public ProjectAccessInterfaces.Enums.ProjectDataSupportResult AddFile(string filePath, ProjectAccessInterfaces.Enums.DataFileType typeFilter)
    {
      return projectManagerAdapter.ImportFile(filePath, typeFilter, triggerSerializer);
    }

    /// <summary>
    /// Adds the file.
    /// </summary>
    /// <param name="filePath">The complete path of the file to add to the experiment.</param>
    /// <param name="typeFilter">The file type of the file to add. This parameter must not be DataFileType_Unknown.</param>
    /// <param name="overwriteExisting">Specifies whether the method overwrites an existing file or saves it under a different name.</param>
    /// <returns>
    /// A value of the enumeration ProjectDataSupportResult, that indicates the result status.
    /// </returns>
    public ProjectAccessInterfaces.Enums.ProjectDataSupportResult AddFile(string filePath, ProjectAccessInterfaces.Enums.DataFileType typeFilter, bool overwriteExisting)
    {
      // This setting stays on the adapter after the call and also affects later calls to the
      // two-argument AddFile.
      projectManagerAdapter.OverwriteOnImport = overwriteExisting ? ImportState.OverwriteImport : ImportState.OriginalName;

      return AddFile(filePath, typeFilter);
    }

    /// <summary>
    /// Creates the file.
    /// </summary>
    /// <param name="type">The content type of the file to create.</param>
    /// <param name="name">The name for the file. If no path is given, the file is created in the default location, which is the experiment folder. In this case, you specify only the file name, excluding the file extension.</param>
    /// <param name="overwriteExisting">Specifies whether the method overwrites an existing file or saves it under a different name.</param>
    /// <returns>
    /// True if the actions completed successfully. Returns False if something went wrong.
    /// </returns>
    public bool CreateFile(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType type, string name, bool overwriteExisting)
    {
      // Only measurement content is supported. Any other content type returns false without
      // creating a file.
      if (type != ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.Measurement)
      {
        return false; // unsupported type
      }
      // Only the bare name is kept. For example, "dir\\Run1.xml" becomes "Run1", and the file is
      // stored in the component's storage location.
      name = Path.GetFileNameWithoutExtension(name);
      ILayoutConfiguration layoutConfiguration = layoutConfigurationManager.CreateLayoutConfigurationInstance(name);

      return SaveFileAsAutomation(layoutConfiguration, name, overwriteExisting);
    }

    /// <summary>
    /// Ends the data support.
    /// </summary>
    /// <returns>
    /// Returns a value other than 0 if an error occurs.
    /// </returns>
    public int EndSupport()
    {
      projectManagerAdapter?.EndSupport();
      return 0;
    }

    /// <summary>
    /// Removes the file.
    /// </summary>
    /// <param name="filePath">The complete path of the file to remove from the experiment.</param>
    /// <returns>
    /// 	<see cref="torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ProjectDataSupportResult"/> Only DataSupportResult_Error is provided, because this function is no longer used.
    /// </returns>
    public ProjectAccessInterfaces.Enums.ProjectDataSupportResult RemoveFile(string filePath)
    {
      // this function is no more used
      return ProjectAccessInterfaces.Enums.ProjectDataSupportResult.Error;
    }

    /// <summary>
    /// Starts the data support.
    /// </summary>
    /// <returns>
    /// Returns a value other than 0 if an error occurs.
    /// </returns>
    public int StartSupport()
    {
      projectManagerAdapter?.StartSupport();
      return 0;
    }

    /// <summary>Saves the file as automation.</summary>
    /// <param name="layoutConfiguration">The layout configuration.</param>
    /// <param name="filePath">The file path.</param>
    /// <param name="overwriteExisting">Specifies whether the method overwrites an existing file or saves it under a different name.</param>
    /// <returns><c>true</c> if saving worked.</returns>
    private bool SaveFileAsAutomation(ILayoutConfiguration layoutConfiguration, string filePath, bool overwriteExisting)
    {
      // The name is resolved to a path relative to the component pool and then made absolute. The
      // configuration is renamed to the final file name, which may differ from the requested name
      // when not overwriting.
      string relPath = serializationHelper.GenerateRelativeFilePath(FileTypes.PlotManager, filePath, Resources.Document_LayoutConfiguration_FileExtension);
      string fullPath = ProjectPoolAdapter.GetStoragePath(Resources.ComponentName, relPath);
      layoutConfiguration.Name = Path.GetFileNameWithoutExtension(fullPath);
      bool success = layoutConfigurationManager.CreateLayoutConfigurationSerializerInstance().SerializeLayoutConfiguration(layoutConfiguration, fullPath, overwriteExisting);
      if (success)
      {
        // The file can already belong to the project, for example from an existing experiment. It
        // is added to the pool only if it is not there yet, so entries are not duplicated.
        if (!ProjectPoolAdapter.BelongsToProject(Resources.ComponentName, relPath, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.Measurement))
        {
          // still not added to project, but file can be there from an existing experiment... i.e. do only add to pool if not already there
          ProjectPoolAdapter.AddFileToProject(Resources.ComponentName, relPath, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.Measurement);
        }
        messageManager.Submit(new Messages.IDS_CREATED_NEW_FILE(Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION, fullPath), torneTec.Common.MessageHandler.DialogResultCode.DialogResult_OK);

        return success;
      }
      // A failure is reported through the message manager as well as through the false return
      // value.
      messageManager.Submit(new Messages.IDS_CREATED_NEW_FILE_FAILED(fullPath), torneTec.Common.MessageHandler.DialogResultCode.DialogResult_OK);

      return success;
    }
    #endregion

    #region IDSExperimentConfigurationEvents
    public void ActiveContentChanged(int contentType)
    {
      //nothing to do
    }

    /// <summary>Active model changed.</summary>
    public void ActiveModelChanged()
    {
      layoutConfigurationManager?.ActiveSimulationModelChanged();
    }

    /// <summary>Activates the layout configuration.</summary>
    /// <param name="filePath">The file path.</param>
    public void Activate(string filePath)
    {
      // Only the file name is passed. Activation is done by name, not by full path.
      layoutConfigurationManager?.ActivateLayoutConfiguration(System.IO.Path.GetFileName(filePath), true, CloseOptions.NoSave);
    }

    /// <summary>
    /// Modify
    /// </summary>
    /// <param name="filePath"></param>
    public void Modify(string filePath)
    {
      layoutConfigurationManager?.OpenConfiguration();
    }

    /// <summary>
    /// Lists the names of items of the requested type that the active configuration references. An
    /// unknown type or a missing manager yields an empty list, never null.
    /// </summary>
    public Common.DataTypes.IStrings GetReferencedItems(ReferencedItemTypes itemType)
    {
      Common.DataTypes.IStrings stringList = new Common.ComBase.StringsClass();
      switch (itemType)
      {
        case ReferencedItemTypes.plotLayout:
          // Like the other cases, this dereferences layoutConfigurationManager without a null
          // check, so it throws when called while the component is uninitialized.
          if (layoutConfigurationManager.LayoutManager != null)
          {
            foreach (ILayout layout in layoutConfigurationManager.LayoutManager.LayoutDocuments)
            {
              stringList.Add(layout.FileName);
            }
          }

          break;
        case ReferencedItemTypes.startTrigger:
          if (layoutConfigurationManager.TriggerManager != null)
          {
            foreach (ITriggerRule triggerRule in layoutConfigurationManager.TriggerManager.StartTriggerRules)
            {
              stringList.Add(triggerRule.Name);
            }
          }

          break;
        case ReferencedItemTypes.stopTrigger:
          if (layoutConfigurationManager.TriggerManager != null)
          {
            foreach (ITriggerRule triggerRule in layoutConfigurationManager.TriggerManager.StopTriggerRules)
            {
              stringList.Add(triggerRule.Name);
            }
          }

          break;
        case ReferencedItemTypes.measurement:
          if (layoutConfigurationManager.MeasurementManager != null)
          {
            // The captures only: the model's collectors are no project items.
            foreach (IMeasurement measurement in layoutConfigurationManager.MeasurementManager.MeasurementDocuments.Where(m => m.MeasurementType == MeasurementType.MeasurementType_MAT))
            {
              stringList.Add(measurement.Name);
            }
          }

          break;
        default:
          break;
      }

      return stringList;
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="filePath"></param>
    public void Open(string filePath)
    {
      if (layoutConfigurationManager != null)
      {
        // The configuration is opened only if it was activated successfully.
        bool resultActivate = layoutConfigurationManager.ActivateLayoutConfiguration(System.IO.Path.GetFileName(filePath), true, CloseOptions.NoSave);
        if (resultActivate)
        {
          layoutConfigurationManager.OpenConfiguration();
        }
      }
    }
    #endregion

    #region IDsMigrationSupport interface

    /// <summary>
    /// The migration members forward to projectMigrationSupportImpl, which exists only after
    /// Initialize, so they throw a NullReferenceException if called earlier.
    /// </summary>
    public ProjectMigrationInterfacesLib.IDsMigrationStatusInfo GetStatusInfo(ProjectMigrationInterfacesLib.IDsVersionSteps versionSteps)
    {
      return projectMigrationSupportImpl.GetStatusInfo(versionSteps);
    }

    public ProjectMigrationInterfacesLib.IDsMigrationStepInfo GetStepInfo(ProjectMigrationInterfacesLib.IDsVersionStep versionStep)
    {
      return projectMigrationSupportImpl.GetStepInfo(versionStep);
    }

    public bool MigrateAll(ProjectMigrationInterfacesLib.IDsMigrationSupportInfo info)
    {
      return projectMigrationSupportImpl.MigrateAll(info);
    }

    #endregion IDsMigrationSupport interface

    #region IDSMigrationSupportEvents interface

    public void BeginMigration(ProjectMigrationInterfacesLib.IDsVersionSteps versionSteps)
    {
      projectMigrationSupportImpl.BeginMigration(versionSteps);
    }

    public void BeginMigrationStep(ProjectMigrationInterfacesLib.IDsVersionStep versionStep)
    {
      projectMigrationSupportImpl.BeginMigrationStep(versionStep);
    }

    public void EndMigration()
    {
      projectMigrationSupportImpl.EndMigration();
    }

    public void EndMigrationStep()
    {
      projectMigrationSupportImpl.EndMigrationStep();
    }

    #endregion IDSMigrationSupportEvents interface

    /// <summary>
    /// The tool windows are created in Initialize. If the host raises CreateUserInterface before
    /// ConnectToOtherComponents, null views are passed here.
    /// </summary>
    private void ComponentSite_CreateUserInterface(object sender, CreateUserInterfaceEventArgs e)
    {
      e.AddToolWindow("SignalSelectorView", signalSelectorView);
      e.AddToolWindow("TriggerEditControl", triggerEditControl);
    }

    /// <summary>
    /// The host drives the lifecycle. Initialize runs when the site asks to connect to other
    /// components, not when SetSite is called.
    /// </summary>
    private void ComponentSite_ConnectToOtherComponents(object sender, EventArgs e)
    {
      Initialize();
    }

    /// <summary>
    /// Pairs with ConnectToOtherComponents and tears down everything that Initialize built.
    /// </summary>
    private void ComponentSite_RemoveComponentConnections(object sender, EventArgs e)
    {
      Uninitialize();
    }

    #region IDsSimulationResultDataSupply

    /// <summary>
    /// Attribute AvailableConfigurations
    /// </summary>
    /// <returns>String[]</returns>
    public System.Collections.Generic.List<string> AvailableConfigurations
    {
      get
      {
        return plotManagerDataSupplyImpl.AvailableConfigurations;
      }
    }

    /// <summary>
    /// Returns an IDsConfigurationInfo COM interface for the given configuration file.
    /// </summary>
    /// <param name="configurationName">Configuration Name</param>
    /// <returns>IDsConfigurationInfo</returns>
    public torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSConfigurationInfo GetConfigurationInfo(string configurationName)
    {
      return plotManagerDataSupplyImpl.GetConfigurationInfo(configurationName);
    }

    /// <summary>
    /// Returns an IDsCaptureInfo COM interface for the given capture file.
    /// </summary>
    /// <param name="absoluteFilePath">Absolute File Path</param>
    /// <returns>IDsCaptureInfo</returns>
    public torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSCaptureInfo GetCaptureInfo(string absoluteFilePath)
    {
      return plotManagerDataSupplyImpl.GetCaptureInfo(absoluteFilePath);
    }

    /// <summary>
    /// Checks if a signal is available in a collector
    /// </summary>
    /// <param name="signalCollector">Collector to check</param>
    /// <param name="signalName">Signal to check</param>
    /// <returns>True if signal is available, False otherwise</returns>
    public bool IsSignalAvailable(string signalCollector, string signalName)
    {
      return plotManagerDataSupplyImpl.IsSignalAvailable(signalCollector, signalName);
    }
    #endregion IDsSimulationResultDataSupply

    #region DSPlotManager

    /// <summary>
    /// Functions to Query and update Layout configuration files:
    /// PreparePlotting
    /// </summary>
    /// <param name="configurationName">Configuration name</param>
    public torneTec.ModelDesk.PlotManagerInterfaces.DataSupply.IDSPlotting PreparePlotting(string configurationName)
    {
      return plotManagerDataSupplyImpl.PreparePlotting(configurationName);
    }

    /// <summary>
    /// Save
    /// </summary>
    public void Save()
    {
      plotManagerDataSupplyImpl.Save();
    }

    /// <summary>
    /// Close
    /// </summary>
    public void Close()
    {
      plotManagerDataSupplyImpl.Close();
    }

    /// <summary>
    /// RemoveConfigurationLink
    /// </summary>
    public void RemoveConfigurationLink()
    {
      plotManagerDataSupplyImpl.RemoveConfigurationLink();
    }

    /// <summary>
    /// IsModified
    /// </summary>
    public bool IsModified()
    {
      return plotManagerDataSupplyImpl.IsModified();
    }
    #endregion DSPlotManager

  }

}
