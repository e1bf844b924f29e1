/*
 * Routes the component's frame commands to the layout configuration, data acquisition and
 * experiment objects it is given. CreateInstance stores these three collaborators in a static
 * instance. BindCommands then defines the commands on a site and wraps each one in a binding whose
 * Executed and UpdateCommandState events call back into this object. A command executed from the
 * frame reaches ExecuteCommand with its ID only. Callers of ExecuteCommand and UpdateCommandStates
 * can also pass a navigator item, whose Name picks the layout, recorded measurement or trigger to
 * act on. Each state query recomputes the Enabled and Checked flags of the defined commands from
 * the current configuration, experiment and acquisition state.
 */
using System;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Common.FrameComponent;
using torneTec.ProjectExperimentInternalLib5;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManager
{
    /// <summary>
    /// Manager class for component commands.
    /// </summary>
    internal class ComponentCommandManager : IDisposable
    {
        /// <summary>
        /// Supplies the acquisition state that gates most commands, and starts or stops plotting.
        /// The constructor sets it and Dispose clears it.
        /// </summary>
        private IDataAcquisition dataAcquisitionManager = null;
        /// <summary>
        /// Reaches the active layout configuration and its layout, measurement and trigger
        /// managers. ExecuteCommand and UpdateCommandStates dereference it without a null check, so
        /// it must be set before they run.
        /// </summary>
        private ILayoutConfigurationManager layoutConfigurationManager = null;
        /// <summary>
        /// Provides the active experiment, which New, Activate and the plotting commands require.
        /// It also provides the message wrapper whose log flag the logging command toggles.
        /// </summary>
        private ProjectExperimentSupportImpl projectExperimentAdapter = null;

        /// <summary>
        /// Private, so instances come only from CreateInstance. The arguments are stored as given,
        /// with no null checks.
        /// </summary>
        private ComponentCommandManager(
            IDataAcquisition dataAcquisitionManager,
            ILayoutConfigurationManager layoutConfigurationManager,
            ProjectExperimentSupportImpl projectExperimentAdapter)
        {
            this.dataAcquisitionManager = dataAcquisitionManager;
            this.layoutConfigurationManager = layoutConfigurationManager;
            this.projectExperimentAdapter = projectExperimentAdapter;
        }

        #region Static Members
        /// <summary>
        /// Singleton instance of the manager object.
        /// </summary>
        static private ComponentCommandManager instance = null;
        /// <summary>
        /// Returns the singleton instance.
        /// </summary>
        static public ComponentCommandManager Instance
        {
            // Returns null until CreateInstance has run. Dispose does not reset the static field,
            // so a disposed manager is still returned here.
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Creates an instance of the manager and returns it.
        /// </summary>
        static public ComponentCommandManager CreateInstance(
            IDataAcquisition dataAcquisitionManager,
            ILayoutConfigurationManager layoutConfigurationManager,
            ProjectExperimentSupportImpl projectExperimentAdapter)
        {
            // Each call replaces the stored instance without disposing the previous one. Bindings
            // made through an earlier instance keep calling that earlier object's handlers.
            instance = new ComponentCommandManager(dataAcquisitionManager,
                layoutConfigurationManager, projectExperimentAdapter);
            return Instance;
        }
        #endregion Static Members

        #region IDisposable Members

        /// <summary>
        /// Implementation of the IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            // Passes true so that the held references are dropped, then tells the garbage
            // collector that no finalizer needs to run for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of the Dispose(Boolean) pattern to cleanup managed and unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only a call with true releases anything. The class holds no unmanaged resources, so
            // a call with false does nothing.
            if (disposing)
            {
                // Once these fields are null, ExecuteCommand and UpdateCommandStates throw
                // NullReferenceException on the paths that use them. The bindings must therefore
                // not fire after Dispose.
                dataAcquisitionManager = null;
                layoutConfigurationManager = null;
                projectExperimentAdapter = null;
            }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Creates frame commands for the component and binds them to the site.
        /// </summary>
        internal void BindCommands(IFrameComponentSite site)
        {
            // A null site is ignored without error: no commands are defined and nothing is bound.
            if (site != null)
            {
                // Runs before any BindCommand call, because each BindCommand looks up its command
                // with GetCommand.
                ComponentCommands.DefineCommands(site);

                // The order of these calls only sets the order in which bindings are added to the
                // site's command collection. It has no effect on how a command behaves.
                BindCommand(site, ComponentCommands.StartPlottingCommandID);
                BindCommand(site, ComponentCommands.StopPlottingCommandID);

                BindCommand(site, ComponentCommands.CloseConfigurationCommandID);
                BindCommand(site, ComponentCommands.NewCommandID);
                BindCommand(site, ComponentCommands.ActivateCommandID);
                BindCommand(site, ComponentCommands.SaveCommandID);
                BindCommand(site, ComponentCommands.OpenActiveCommandID);

                BindCommand(site, ComponentCommands.AddLayoutCommandID);
                BindCommand(site, ComponentCommands.Add1x1LayoutCommandID);
                BindCommand(site, ComponentCommands.Add1x2LayoutCommandID);
                BindCommand(site, ComponentCommands.Add2x1LayoutCommandID);
                BindCommand(site, ComponentCommands.Add2x2LayoutCommandID);
                BindCommand(site, ComponentCommands.AddReferenceCommandID);

                BindCommand(site, ComponentCommands.SaveCaptureCommandID);
                BindCommand(site, ComponentCommands.AddCaptureFromPoolCommandID);

                BindCommand(site, ComponentCommands.AddStartTriggerCommandID);
                BindCommand(site, ComponentCommands.AddStopTriggerCommandID);
                BindCommand(site, ComponentCommands.NewStartTriggerCommandID);
                BindCommand(site, ComponentCommands.NewStopTriggerCommandID);
                BindCommand(site, ComponentCommands.AddStartTriggerFromPoolCommandID);
                BindCommand(site, ComponentCommands.AddStopTriggerFromPoolCommandID);

                BindCommand(site, ComponentCommands.OpenLayoutCommandID);
                BindCommand(site, ComponentCommands.SaveLayoutCommandID);
                BindCommand(site, ComponentCommands.OpenMeasurementCommandID);
                BindCommand(site, ComponentCommands.ShowMeasurementConfigurationCommandID);
                BindCommand(site, ComponentCommands.RemoveConfigurationCommandID);
                BindCommand(site, ComponentCommands.SaveConfigurationAsCommandID);

                BindCommand(site, ComponentCommands.CloseLayoutCommandID);
                BindCommand(site, ComponentCommands.RemoveLayoutCommandID);
                BindCommand(site, ComponentCommands.SaveLayoutAsCommandID);
                BindCommand(site, ComponentCommands.CloseMeasurementCommandID);
                BindCommand(site, ComponentCommands.RemoveMeasurementCommandID);
                BindCommand(site, ComponentCommands.SaveStartTriggerCommandID);
                BindCommand(site, ComponentCommands.RemoveStartTriggerCommandID);
                BindCommand(site, ComponentCommands.SaveStartTriggerAsCommandID);
                BindCommand(site, ComponentCommands.SaveStopTriggerCommandID);
                BindCommand(site, ComponentCommands.RemoveStopTriggerCommandID);
                BindCommand(site, ComponentCommands.SaveStopTriggerAsCommandID);
                BindCommand(site, ComponentCommands.TriggerLoggingCommandID);

                BindCommand(site, ComponentCommands.ShowConfigurationPropertiesCommandID);
                BindCommand(site, ComponentCommands.ShowStartPropertiesCommandID);
                BindCommand(site, ComponentCommands.ShowStopPropertiesCommandID);
                BindCommand(site, ComponentCommands.ShowLayoutCommandID);
                BindCommand(site, ComponentCommands.ShowLayoutGridCommandID);
                BindCommand(site, ComponentCommands.HideLayoutGridCommandID);

                // The context menu variants are separate commands. They map to the same layout
                // types as the Add*Layout commands in ExecuteCommand and share their enabling rule
                // in UpdateCommandStates.
                BindCommand(site, ComponentCommands.ContextMenuAdd1x1LayoutCommandID);
                BindCommand(site, ComponentCommands.ContextMenuAdd1x2LayoutCommandID);
                BindCommand(site, ComponentCommands.ContextMenuAdd2x1LayoutCommandID);
                BindCommand(site, ComponentCommands.ContextMenuAdd2x2LayoutCommandID);
            }
        }

        /// <summary>
        /// Each call creates a new binding and a new pair of event subscriptions that point at this
        /// instance.
        /// </summary>
        private void BindCommand(IFrameComponentSite site, string commandID)
        {
            // The binding's CommandID is what OnCommandExecuted later passes to ExecuteCommand.
            FrameCommandBinding binding = new FrameCommandBinding(ComponentCommands.GetCommand(commandID));
            // Within this class, these two subscriptions are the only route from the frame to
            // ExecuteCommand and UpdateCommandStates.
            binding.UpdateCommandState += OnUpdateCommandState;
            binding.Executed += OnCommandExecuted;
            site.Commands.Add(binding);
        }
        #endregion Initialization

        /// <summary>
        /// Executes the command with the given ID.
        /// </summary>
        internal void ExecuteCommand(string commandID, IDSNavigatorItem item = null)
        {
            // IDs not listed here do nothing, for example AddLayoutCommandID and the
            // Add*TriggerCommandID entries. Unknown IDs are also ignored without error.
            switch (commandID)
            {
                // The configuration-level cases call layoutConfigurationManager directly. Unlike
                // the layout, measurement and trigger cases below, they do not guard against a
                // missing sub-manager.
                case ComponentCommands.NewCommandID:
                    layoutConfigurationManager.CreateNewLayoutConfiguration();
                    break;
                case ComponentCommands.ActivateCommandID:
                    layoutConfigurationManager.ActivateLayoutConfigurationFromPool();
                    break;
                case ComponentCommands.CloseConfigurationCommandID:
                    // As every other close command, this asks about unsaved configuration changes
                    // rather than discarding them.
                    layoutConfigurationManager.CloseConfiguration(CloseOptions.AskForSave);
                    break;
                case ComponentCommands.OpenActiveCommandID:
                    layoutConfigurationManager.OpenConfiguration();
                    break;
                case ComponentCommands.ShowConfigurationPropertiesCommandID:
                    // ActiveLayoutConfiguration is used without a null check. UpdateCommandStates
                    // enables this command only while an active configuration is open and
                    // acquisition is Idle.
                    layoutConfigurationManager.ActiveLayoutConfiguration.ShowPropertiesDialog();
                    break;
                case ComponentCommands.SaveCommandID:
                    layoutConfigurationManager.SaveConfiguration();
                    break;
                case ComponentCommands.SaveConfigurationAsCommandID:
                    layoutConfigurationManager.SaveConfigurationAs();
                    break;
                case ComponentCommands.RemoveConfigurationCommandID:
                    layoutConfigurationManager.RemoveConfigurationReference();
                    break;

                // The toolbar ID and the context menu ID share a case, so both add the same layout
                // type. If LayoutManager is null, the ?. call does nothing.
                case ComponentCommands.Add1x1LayoutCommandID:
                case ComponentCommands.ContextMenuAdd1x1LayoutCommandID:
                    layoutConfigurationManager.LayoutManager?.AddNewLayout(LayoutType.Layout1x1);
                    break;
                case ComponentCommands.Add1x2LayoutCommandID:
                case ComponentCommands.ContextMenuAdd1x2LayoutCommandID:
                    layoutConfigurationManager.LayoutManager?.AddNewLayout(LayoutType.Layout1x2);
                    break;
                case ComponentCommands.Add2x1LayoutCommandID:
                case ComponentCommands.ContextMenuAdd2x1LayoutCommandID:
                    layoutConfigurationManager.LayoutManager?.AddNewLayout(LayoutType.Layout2x1);
                    break;
                case ComponentCommands.Add2x2LayoutCommandID:
                case ComponentCommands.ContextMenuAdd2x2LayoutCommandID:
                    layoutConfigurationManager.LayoutManager?.AddNewLayout(LayoutType.Layout2x2);
                    break;
                case ComponentCommands.AddReferenceCommandID:
                    layoutConfigurationManager.LayoutManager?.ActivateLayoutFromPool();
                    break;
                case ComponentCommands.CloseLayoutCommandID:
                    // A navigator item supplies the layout's name. Without one (the menu path
                    // through OnCommandExecuted passes none), the active layout is closed, as
                    // SaveLayout saves it; without an active layout nothing happens.
                    if (item == null && layoutConfigurationManager.LayoutManager?.ActiveLayout == null)
                    {
                        break;
                    }
                    // With ?., the arguments, including ActiveLayout.FileName, are not evaluated
                    // when LayoutManager is null. When item is null, the guard above has already
                    // ensured that an active layout exists. Example: a menu click while the active
                    // layout's FileName is "A" closes "A" with SaveAsk.
                    layoutConfigurationManager.LayoutManager?.CloseLayout(
                        item?.Name ?? layoutConfigurationManager.LayoutManager.ActiveLayout.FileName, CloseOptions.SaveAsk);
                    break;
                // Grid visibility changes only for a layout that is found by the item's name and
                // is open. Unknown names and closed layouts are left untouched, both here and in
                // the Show case below.
                case ComponentCommands.HideLayoutGridCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    // Declared directly in the switch section. All sections share one scope, so
                    // the Show case below needs the separate name layout2.
                    ILayout layout = layoutConfigurationManager.LayoutManager?.FindLayout(item.Name);
                    if (layout != null && layout.IsOpen)
                    {
                        layout.GridVisible = false;
                    }
                    break;
                case ComponentCommands.ShowLayoutGridCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    ILayout layout2 = layoutConfigurationManager.LayoutManager?.FindLayout(item.Name);
                    if (layout2 != null && layout2.IsOpen)
                    {
                        layout2.GridVisible = true;
                    }
                    break;
                // The open, remove and show layout cases can only find their layout by the item's
                // name. On the menu path, where no item is passed, they do nothing.
                case ComponentCommands.OpenLayoutCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.LayoutManager?.OpenLayout(item.Name);
                    break;
                case ComponentCommands.RemoveLayoutCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.LayoutManager?.RemoveLayoutReference(item.Name);
                    break;
                // With an item, the named layout is saved. Otherwise the active layout's FileName
                // is used, and with neither an item nor an active layout nothing is saved.
                case ComponentCommands.SaveLayoutCommandID:
                    if (item != null)
                    {
                        layoutConfigurationManager.LayoutManager?.SaveLayout(item.Name);
                    }
                    else
                    {
                        if (layoutConfigurationManager.LayoutManager?.ActiveLayout == null)
                        {
                            break;
                        }
                        layoutConfigurationManager.LayoutManager?.SaveLayout(
                            layoutConfigurationManager.LayoutManager.ActiveLayout.FileName);
                    }
                    break;
                case ComponentCommands.SaveLayoutAsCommandID:
                    // Without an item, the active layout is the target, as for CloseLayout.
                    if (item == null && layoutConfigurationManager.LayoutManager?.ActiveLayout == null)
                    {
                        break;
                    }
                    // item?.Name chooses the navigator item when there is one. The guard above
                    // ensures that ActiveLayout exists when the code falls back to it.
                    layoutConfigurationManager.LayoutManager?.SaveLayoutAs(
                        item?.Name ?? layoutConfigurationManager.LayoutManager.ActiveLayout.FileName);
                    break;
                case ComponentCommands.ShowLayoutCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.LayoutManager?.ShowLayoutDocument(item.Name);
                    break;

                // The two capture commands need no item. Both go through MeasurementManager and do
                // nothing when it is null.
                case ComponentCommands.AddCaptureFromPoolCommandID:
                    layoutConfigurationManager.MeasurementManager?.ActivateRecordedMeasurementFromPool();
                    break;
                case ComponentCommands.SaveCaptureCommandID:
                    layoutConfigurationManager.MeasurementManager?.SaveRecordedMeasurement();
                    break;
                // The measurement cases below identify the recorded measurement by the item's Name
                // and do nothing without an item.
                case ComponentCommands.CloseMeasurementCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    // Closing passes SaveAsk, as removing a measurement reference does below.
                    layoutConfigurationManager.MeasurementManager?.CloseRecordedMeasurement(
                        item.Name, CloseOptions.SaveAsk);
                    break;
                case ComponentCommands.ShowMeasurementConfigurationCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.MeasurementManager?.ShowRecordedMeasurementExpConfDialog(item.Name);
                    break;
                case ComponentCommands.OpenMeasurementCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.MeasurementManager?.OpenRecordedMeasurement(item.Name);
                    break;
                case ComponentCommands.RemoveMeasurementCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.MeasurementManager?.RemoveRecordedMeasurementReference(
                        item.Name, CloseOptions.SaveAsk);
                    break;

                // Acquisition is started or stopped without checking its state here.
                // UpdateCommandStates enables Start only while not plotting, and Stop only while
                // plotting.
                case ComponentCommands.StartPlottingCommandID:
                    dataAcquisitionManager.StartDataAcquisition();
                    break;
                case ComponentCommands.StopPlottingCommandID:
                    dataAcquisitionManager.StopDataAcquisition();
                    break;
                case ComponentCommands.TriggerLoggingCommandID:
                    // Switches the message wrapper's log (file and output) on or off.
                    projectExperimentAdapter.MessageWrapper.LogToFileEnabled = !projectExperimentAdapter.MessageWrapper.LogToFileEnabled;
                    break;

                // The start and stop trigger cases mirror each other and differ only in the
                // TriggerType they pass.
                case ComponentCommands.AddStartTriggerFromPoolCommandID:
                    layoutConfigurationManager.TriggerManager?.ActivateTriggerFromPool(TriggerType.Start);
                    break;
                case ComponentCommands.NewStartTriggerCommandID:
                    layoutConfigurationManager.TriggerManager?.NewTriggerRuleFromRestictedFileDialog(TriggerType.Start);
                    break;
                case ComponentCommands.ShowStartPropertiesCommandID:
                    // With ?. and ||, the rule's IsOpen is read only when TriggerManager and the
                    // active start rule both exist. Properties are shown only for an open rule.
                    if (layoutConfigurationManager.TriggerManager?.ActiveStartTriggerRule == null ||
                        !layoutConfigurationManager.TriggerManager.ActiveStartTriggerRule.IsOpen)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager.ActiveStartTriggerRule.ShowPropertiesDialog();
                    break;
                // Removing or saving a trigger needs the item's Name together with the trigger
                // type. Without an item these cases do nothing.
                case ComponentCommands.RemoveStartTriggerCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager?.RemoveTriggerReference(
                        item.Name, TriggerType.Start);
                    break;
                case ComponentCommands.SaveStartTriggerAsCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager?.SaveTriggerAs(item.Name, TriggerType.Start);
                    break;
                case ComponentCommands.SaveStartTriggerCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager?.SaveTrigger(item.Name, TriggerType.Start);
                    break;

                case ComponentCommands.AddStopTriggerFromPoolCommandID:
                    layoutConfigurationManager.TriggerManager?.ActivateTriggerFromPool(TriggerType.Stop);
                    break;
                case ComponentCommands.NewStopTriggerCommandID:
                    layoutConfigurationManager.TriggerManager?.NewTriggerRuleFromRestictedFileDialog(TriggerType.Stop);
                    break;
                // The same guard as for the start rule, applied to the active stop rule.
                case ComponentCommands.ShowStopPropertiesCommandID:
                    if (layoutConfigurationManager.TriggerManager?.ActiveStopTriggerRule == null ||
                        !layoutConfigurationManager.TriggerManager.ActiveStopTriggerRule.IsOpen)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager.ActiveStopTriggerRule.ShowPropertiesDialog();
                    break;
                case ComponentCommands.RemoveStopTriggerCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager?.RemoveTriggerReference(
                        item.Name, TriggerType.Stop);
                    break;
                case ComponentCommands.SaveStopTriggerCommandID:
                    if (item == null)
                    {
                        break;
                    }
                    layoutConfigurationManager.TriggerManager?.SaveTrigger(item.Name, TriggerType.Stop);
                    break;
                case ComponentCommands.SaveStopTriggerAsCommandID:
                    // Written as a positive test, but it behaves like the other item guards: with
                    // no item there is no call.
                    if (item != null)
                    {
                        layoutConfigurationManager.TriggerManager?.SaveTriggerAs(item.Name, TriggerType.Stop);
                    }
                    break;
            }
        }

        /// <summary>
        /// Menu execution never carries a navigator item. Item-dependent commands therefore act
        /// on the active layout (CloseLayout, SaveLayout, SaveLayoutAs) or are disabled.
        /// </summary>
        private void OnCommandExecuted(object sender, EventArgs e)
        {
            // Only a FrameCommandBinding sender carries a command ID; any other sender is ignored,
            // and so are the event arguments. No item is passed, so ExecuteCommand takes its
            // null-item branches.
            if (sender is FrameCommandBinding binding)
            {
                ExecuteCommand(binding.CommandID);
            }
        }

        /// <summary>
        /// Every state query recomputes all commands with no item, which disables the commands
        /// that need an item.
        /// </summary>
        private void OnUpdateCommandState(object sender, UpdateCommandStateEventArgs e)
        {
            // Every state query recomputes all commands before this one is read. The null item
            // makes the item-dependent cases use their no-item rules.
            UpdateCommandStates();

            // If the command found is not an IFrameCommandImpl, e.IsEnabled keeps the value the
            // frame supplied.
            IFrameCommandImpl command = ComponentCommands.GetCommand(e.CommandID) as IFrameCommandImpl;
            if (command != null)
            {
                e.IsEnabled = command.Enabled;
            }
        }

        /// <summary>
        /// Updates the states of all commands (if the item is null) or of commands related to the item.
        /// </summary>
        internal void UpdateCommandStates(IDSNavigatorItem item = null)
        {
            // This is a full pass over every defined command, so its cost grows with the number of
            // commands for each state query. Checked is reset for all of them; only the logging
            // command sets it again.
            foreach (KeyValuePair<string, IFrameCommandImpl> pair in ComponentCommands.Commands)
            {
                pair.Value.Checked = false;
                switch (pair.Key)
                {
                    // Enabled when a configuration is active but not yet open. Most other
                    // configuration commands require the opposite, an open configuration.
                    case ComponentCommands.OpenActiveCommandID:
                        pair.Value.Enabled = layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            !layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen;
                        break;
                    // Creating or activating a configuration needs only an active experiment. The
                    // configuration and acquisition states are not checked.
                    case ComponentCommands.NewCommandID:
                    case ComponentCommands.ActivateCommandID:
                        pair.Value.Enabled = projectExperimentAdapter.ActiveExperiment != null;
                        break;
                    // Needs an open, dirty configuration. The acquisition state is not checked, so
                    // Save stays available while plotting.
                    case ComponentCommands.SaveCommandID:
                        pair.Value.Enabled = layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty;
                        break;
                    // Needs only an active configuration, open or not, in any acquisition state.
                    case ComponentCommands.RemoveConfigurationCommandID:
                        pair.Value.Enabled = layoutConfigurationManager.ActiveLayoutConfiguration != null;
                        break;
                    // These four share one rule: an open active configuration and Idle
                    // acquisition. Example: with an open configuration while plotting, the rule
                    // gives false.
                    case ComponentCommands.SaveConfigurationAsCommandID:
                    case ComponentCommands.CloseConfigurationCommandID:
                    case ComponentCommands.AddCaptureFromPoolCommandID:
                    case ComponentCommands.ShowConfigurationPropertiesCommandID:
                        pair.Value.Enabled = layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen &&
                            dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Idle;
                        break;
                    // All the add commands fall through to SaveCapture's rule of an open active
                    // configuration and Idle acquisition. This includes AddLayout and the
                    // Add*Trigger IDs, which ExecuteCommand ignores.
                    case ComponentCommands.AddLayoutCommandID:
                    case ComponentCommands.Add1x1LayoutCommandID:
                    case ComponentCommands.Add1x2LayoutCommandID:
                    case ComponentCommands.Add2x1LayoutCommandID:
                    case ComponentCommands.Add2x2LayoutCommandID:
                    case ComponentCommands.AddReferenceCommandID:

                    case ComponentCommands.ContextMenuAdd1x1LayoutCommandID:
                    case ComponentCommands.ContextMenuAdd1x2LayoutCommandID:
                    case ComponentCommands.ContextMenuAdd2x1LayoutCommandID:
                    case ComponentCommands.ContextMenuAdd2x2LayoutCommandID:

                    case ComponentCommands.AddStartTriggerCommandID:
                    case ComponentCommands.NewStartTriggerCommandID:
                    case ComponentCommands.AddStartTriggerFromPoolCommandID:
                    case ComponentCommands.AddStopTriggerCommandID:
                    case ComponentCommands.NewStopTriggerCommandID:
                    case ComponentCommands.AddStopTriggerFromPoolCommandID:

                    case ComponentCommands.SaveCaptureCommandID:
                        pair.Value.Enabled = layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen &&
                            dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Idle;
                        break;
                    // Start uses != Plotting, so it is enabled in every state other than Plotting,
                    // not only in Idle. Stop uses == Plotting, so when the other three conditions
                    // hold, exactly one of the two is enabled.
                    case ComponentCommands.StartPlottingCommandID:
                        pair.Value.Enabled = projectExperimentAdapter.ActiveExperiment != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen &&
                            dataAcquisitionManager.DataAcquisitionState != DataAcquisitionState.Plotting;
                        break;
                    case ComponentCommands.StopPlottingCommandID:
                        pair.Value.Enabled = projectExperimentAdapter.ActiveExperiment != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration != null &&
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen &&
                            dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Plotting;
                        break;

                    // With no item, or a name that FindLayout does not resolve, Enabled is not
                    // assigned. It keeps whatever value the previous pass left.
                    case ComponentCommands.OpenLayoutCommandID:
                        if (item != null)
                        {
                            ILayout layout = layoutConfigurationManager.LayoutManager?.FindLayout(item.Name);
                            if (layout != null)
                            {
                                pair.Value.Enabled = (!layout.IsOpen &&
                                    dataAcquisitionManager.DataAcquisitionState != DataAcquisitionState.Plotting);
                            }
                        }
                        break;
                    // Example: with any item while Idle, all of these are enabled, even if the
                    // named layout or trigger does not exist. While Plotting, all of them are
                    // disabled.
                    case ComponentCommands.RemoveLayoutCommandID:
                    case ComponentCommands.ShowStartPropertiesCommandID:
                    case ComponentCommands.ShowStopPropertiesCommandID:
                    case ComponentCommands.RemoveStartTriggerCommandID:
                    case ComponentCommands.RemoveStopTriggerCommandID:
                    case ComponentCommands.SaveStartTriggerCommandID:
                    case ComponentCommands.SaveStopTriggerCommandID:
                    case ComponentCommands.SaveStartTriggerAsCommandID:
                    case ComponentCommands.SaveStopTriggerAsCommandID:
                        // Without an item these commands have no target and are disabled. With an
                        // item, only the plotting state decides, and the item's own layout or
                        // trigger is not looked up.
                        pair.Value.Enabled = item != null &&
                            dataAcquisitionManager.DataAcquisitionState != DataAcquisitionState.Plotting;
                        break;
                    // Plotting disables all three commands, with or without an item.
                    case ComponentCommands.CloseLayoutCommandID:
                    case ComponentCommands.SaveLayoutCommandID:
                    case ComponentCommands.SaveLayoutAsCommandID:
                        // The ?. here treats a null acquisition manager as not plotting, whereas
                        // the other cases dereference it directly.
                        if (dataAcquisitionManager?.DataAcquisitionState != DataAcquisitionState.Plotting)
                        {
                            // If the item names no known layout, Enabled is left unchanged. A
                            // found layout enables these commands only while it is open.
                            if (item != null)
                            {
                                ILayout layout = layoutConfigurationManager.LayoutManager?.FindLayout(item.Name);
                                if (layout != null)
                                {
                                    pair.Value.Enabled = layout.IsOpen;
                                }
                            }
                            else
                            {
                                // Without an item, the active layout is the target, which matches
                                // the fallback in ExecuteCommand.
                                pair.Value.Enabled = layoutConfigurationManager.LayoutManager?.ActiveLayout != null;
                            }
                        }
                        else
                        {
                            pair.Value.Enabled = false;
                        }
                        break;
                    // There is no acquisition check, so these stay enabled for an open layout even
                    // while plotting. Without an item or a matching layout, Enabled is left as it
                    // was.
                    case ComponentCommands.ShowLayoutCommandID:
                    case ComponentCommands.HideLayoutGridCommandID:
                    case ComponentCommands.ShowLayoutGridCommandID:
                        if (item != null)
                        {
                            ILayout layout = layoutConfigurationManager.LayoutManager?.FindLayout(item.Name);
                            if (layout != null)
                            {
                                pair.Value.Enabled = layout.IsOpen;
                            }
                        }
                        break;
                    // Enabled while the named measurement is open. Open below uses the inverse, so
                    // for a given item exactly one of Open and Close is enabled. Without an item
                    // or a MeasurementManager, Enabled is not touched.
                    case ComponentCommands.CloseMeasurementCommandID:
                    case ComponentCommands.ShowMeasurementConfigurationCommandID:
                        if (item != null && layoutConfigurationManager.MeasurementManager != null)
                        {
                            pair.Value.Enabled = layoutConfigurationManager.MeasurementManager.IsRecordedMeasurementOpen(item.Name);
                        }
                        break;
                    case ComponentCommands.OpenMeasurementCommandID:
                        if (item != null && layoutConfigurationManager.MeasurementManager != null)
                        {
                            pair.Value.Enabled = !layoutConfigurationManager.MeasurementManager.IsRecordedMeasurementOpen(item.Name);
                        }
                        break;
                    // Always enabled, even with no item, although ExecuteCommand does nothing for
                    // this command without one.
                    case ComponentCommands.RemoveMeasurementCommandID:
                        pair.Value.Enabled = true;
                        break;
                    case ComponentCommands.TriggerLoggingCommandID:
                        // The log can be switched while the component runs; checked while it is on.
                        pair.Value.Enabled = true;
                        pair.Value.Checked = projectExperimentAdapter.MessageWrapper.LogToFileEnabled;
                        break;

                    default:
                        // Commands not listed above are always disabled.
                        pair.Value.Enabled = false;
                        break;
                }
            }
        }
    }
}
