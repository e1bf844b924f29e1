/*
 * Builds and holds the plug-in's table of frame commands. DefineCommands asks the component site
 * for each command by a string ID, fills in its caption, tooltip and description and sometimes an
 * icon from the project resources, wraps it in an IFrameCommandImpl and stores it in the static
 * Commands dictionary under that same ID. GetCommand later reads from that dictionary, so it finds
 * nothing until DefineCommands has run. The constants map readable names to Command.ID_ values,
 * while the registration keys are written as literal strings; a lookup succeeds only with a string
 * exactly equal to one of those keys.
 */
using torneTec.Common.FrameComponent;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.Properties;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManager
{
    /// <summary>
    /// Static, so there is one command table for the loaded type, shared by every caller; this
    /// class never clears or rebuilds it once filled.
    /// </summary>
    internal static class ComponentCommands
    {
        /// <summary>
        /// Keyed by command ID with the default string comparer, so keys are compared ordinally and
        /// case-sensitively; for example "plotmanager.command.save" would not find the
        /// "PlotManager.Command.Save" entry. Only a getter is exposed, but the dictionary itself
        /// stays mutable, and DefineCommands fills it through Add.
        /// </summary>
        internal static IDictionary<string, IFrameCommandImpl> Commands { get; } =
            new Dictionary<string, IFrameCommandImpl> ();

        #region Command identifiers

        // The identifiers that the commands are bound and dispatched by; the strings are those of Command.
        internal const string ActivateCommandID = Command.ID_CONFIGURATION_ACTIVATE_FROM_POOL;
        /// <summary>
        /// Each menu layout-adding action has a matching _CONTEXT_MENU constant further down, so
        /// the menu and context-menu versions can be bound and dispatched on their own.
        /// </summary>
        internal const string Add1x1LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_1X1;
        internal const string Add1x2LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_1X2;
        internal const string Add2x1LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_2X1;
        internal const string Add2x2LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_2X2;
        internal const string AddCaptureFromPoolCommandID = Command.ID_MEASUREMENTS_ADD_REFERENCE_FROM_POOL;
        internal const string AddLayoutCommandID = Command.ID_RIBBONMENU_ADD_LAYOUT;
        internal const string AddReferenceCommandID = Command.ID_LAYOUTS_ADD_REFERENCE_FROM_POOL;
        /// <summary>
        /// Start and stop triggers each get the same set of IDs: plain add, add from pool, new,
        /// save, save as, remove and properties.
        /// </summary>
        internal const string AddStartTriggerCommandID = Command.ID_RIBBONMENU_ADD_START_TRIGGER;
        internal const string AddStartTriggerFromPoolCommandID = Command.ID_TRIGGER_START_ADD_REFERENCE_FROM_POOL;
        internal const string AddStopTriggerCommandID = Command.ID_RIBBONMENU_ADD_STOP_TRIGGER;
        internal const string AddStopTriggerFromPoolCommandID = Command.ID_TRIGGER_STOP_ADD_REFERENCE_FROM_POOL;
        internal const string CloseConfigurationCommandID = Command.ID_CONFIGURATION_CLOSE;
        internal const string CloseLayoutCommandID = Command.ID_LAYOUT_CLOSE;
        internal const string CloseMeasurementCommandID = Command.ID_MEASUREMENT_CLOSE;
        /// <summary>
        /// These are the context-menu twins of the four layout-adding IDs above. DefineCommands
        /// registers them separately from the menu versions, with their own resource texts.
        /// </summary>
        internal const string ContextMenuAdd1x1LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_1X1_CONTEXT_MENU;
        internal const string ContextMenuAdd1x2LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_1X2_CONTEXT_MENU;
        internal const string ContextMenuAdd2x1LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_2X1_CONTEXT_MENU;
        internal const string ContextMenuAdd2x2LayoutCommandID = Command.ID_LAYOUTS_ADD_NEW_2X2_CONTEXT_MENU;
        internal const string HideLayoutGridCommandID = Command.ID_LAYOUT_GRID_HIDE;
        internal const string NewCommandID = Command.ID_CONFIGURATION_NEW;
        internal const string NewStartTriggerCommandID = Command.ID_TRIGGER_START_NEW;
        internal const string NewStopTriggerCommandID = Command.ID_TRIGGER_STOP_NEW;
        internal const string OpenActiveCommandID = Command.ID_CONFIGURATION_OPEN;
        internal const string OpenLayoutCommandID = Command.ID_LAYOUT_OPEN;
        internal const string OpenMeasurementCommandID = Command.ID_MEASUREMENT_OPEN;
        internal const string RemoveConfigurationCommandID = Command.ID_CONFIGURATION_REMOVE;
        internal const string RemoveLayoutCommandID = Command.ID_LAYOUT_REMOVE;
        internal const string RemoveMeasurementCommandID = Command.ID_MEASUREMENT_REMOVE;
        internal const string RemoveStartTriggerCommandID = Command.ID_TRIGGER_START_REMOVE;
        internal const string RemoveStopTriggerCommandID = Command.ID_TRIGGER_STOP_REMOVE;
        internal const string SaveCaptureCommandID = Command.ID_MEASUREMENTS_SAVE_RESULTS;
        internal const string SaveCommandID = Command.ID_CONFIGURATION_SAVE;
        internal const string SaveConfigurationAsCommandID = Command.ID_CONFIGURATION_SAVE_AS;
        internal const string SaveLayoutAsCommandID = Command.ID_LAYOUT_SAVE_AS;
        internal const string SaveLayoutCommandID = Command.ID_LAYOUT_SAVE;
        internal const string SaveStartTriggerAsCommandID = Command.ID_TRIGGER_START_SAVE_AS;
        internal const string SaveStartTriggerCommandID = Command.ID_TRIGGER_START_SAVE;
        internal const string SaveStopTriggerAsCommandID = Command.ID_TRIGGER_STOP_SAVE_AS;
        internal const string SaveStopTriggerCommandID = Command.ID_TRIGGER_STOP_SAVE;
        internal const string ShowConfigurationPropertiesCommandID = Command.ID_CONFIGURATION_PROPERTIES;
        internal const string ShowLayoutCommandID = Command.ID_LAYOUT_SHOW;
        internal const string ShowLayoutGridCommandID = Command.ID_LAYOUT_GRID_SHOW;
        internal const string ShowMeasurementConfigurationCommandID = Command.ID_MEASUREMENT_CONFIGURATION;
        internal const string ShowStartPropertiesCommandID = Command.ID_TRIGGER_START_PROPERTIES;
        internal const string ShowStopPropertiesCommandID = Command.ID_TRIGGER_STOP_PROPERTIES;
        internal const string StartPlottingCommandID = Command.ID_PLOTTING_START;
        internal const string StopPlottingCommandID = Command.ID_PLOTTING_STOP;
        internal const string TriggerLoggingCommandID = Command.ID_TRIGGER_LOG;

        #endregion

        #region Methods and internal events

        /// <summary>
        /// Must run once, before any GetCommand call that is expected to succeed. Each block calls
        /// Dictionary.Add, which throws ArgumentException for a key already present, so a second
        /// call stops in the first block. If a later block throws, the entries added before it stay
        /// in Commands. Each block uses the command returned by the site right away, so the site is
        /// expected to hand back a command for every ID it is asked for.
        /// </summary>
        internal static void DefineCommands(IFrameComponentSite site)
        {

            // Every block below follows the same steps. It reuses commandID and command for the
            // next ID, fetches the command from the site and sets its text from Resources. It may
            // attach an icon, then stores a new wrapper under the same ID string.
            string commandID = "PlotManager.Command.StartPlotting";
            IFrameCommand command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_PLOTTING_START;
            command.Tooltip = Resources.CMDID_MENU_PLOTTING_START_TOOLTIP;
            // Description is read back from Tooltip, so Tooltip has to be assigned first. Swapped,
            // Description would get whatever tooltip the command held before this block.
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_StartPlotting);
            // The wrapper is created only after all properties are set. Its key is the same
            // literal passed to site.GetCommand, so
            // GetCommand("PlotManager.Command.StartPlotting") returns this entry.
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.StopPlotting";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_PLOTTING_STOP;
            command.Tooltip = Resources.CMDID_MENU_PLOTTING_STOP_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_StopPlotting);
            Commands.Add( commandID, new IFrameCommandImpl(command));

            // Closing a configuration gets text only. With no AddIcon call, the command keeps
            // whatever icon state it had when the site returned it.
            commandID = "PlotManager.Command.CloseConfiguration";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_CLOSE;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_CLOSE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.New";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_NEW;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_NEW_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_NewConfiguration);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.Activate";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_ACTIVATE_FROM_POOL;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_ACTIVATE_FROM_POOL_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_ActivateConfiguration);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Saving the configuration in place is keyed simply as Save. The save-as variant is a
            // separate command, registered further down without an icon.
            commandID = "PlotManager.Command.Save";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_SAVE;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_SAVE_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_SaveConfiguration);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.OpenActive";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_OPEN;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_OPEN_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_OpenConfiguration);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // The four Add...Layout commands differ only in their ID and the resource strings
            // chosen, and none of them sets an icon. Their context-menu twins near the end of this
            // method use separate CONTEXTMENU texts.
            commandID = "PlotManager.Command.Add1x1Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_1X1;
            command.Tooltip = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_1X1_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.Add1x2Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_1X2;
            command.Tooltip = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_1X2_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.Add2x1Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_2X1;
            command.Tooltip = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_2X1_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.Add2x2Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_2X2;
            command.Tooltip = Resources.CMDID_MENU_LAYOUTS_ADD_NEW_2X2_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Adding a layout reference from the pool uses the IMG_ActivateLayout image, in the
            // same pattern as the activate images for the configuration and measurement pool
            // commands.
            commandID = "PlotManager.Command.AddReference";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUTS_ADD_REFERENCE_FROM_POOL;
            command.Tooltip = Resources.CMDID_MENU_LAYOUTS_ADD_REFERENCE_FROM_POOL_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_ActivateLayout);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Saving results is keyed as SaveCapture but takes its text from the
            // MEASUREMENTS_SAVE_RESULTS resources. The key, not the resource name, is what callers
            // must pass to GetCommand.
            commandID = "PlotManager.Command.SaveCapture";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENTS_SAVE_RESULTS;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENTS_SAVE_RESULTS_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_SaveMeasurement);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Adding a measurement from the pool is keyed AddCaptureFromPool but takes the
            // MEASUREMENTS_ADD_REFERENCE_FROM_POOL texts and the IMG_ActivateMeasurement image.
            commandID = "PlotManager.Command.AddCaptureFromPool";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENTS_ADD_REFERENCE_FROM_POOL;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENTS_ADD_REFERENCE_FROM_POOL_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_ActivateMeasurement);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // The new-trigger and trigger add-from-pool commands from here to the layout-open
            // block set text only; none calls AddIcon.
            commandID = "PlotManager.Command.NewStartTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_NEW;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_NEW_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.NewStopTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_NEW;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_NEW_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.AddStartTriggerFromPool";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_ADD_REFERENCE_FROM_POOL;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_ADD_REFERENCE_FROM_POOL_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.AddStopTriggerFromPool";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_ADD_REFERENCE_FROM_POOL;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_ADD_REFERENCE_FROM_POOL_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // In this block and the next two, AddIcon runs between Tooltip and Description.
            // Description still copies the tooltip set just above, so the different order leaves
            // the text the same.
            commandID = "PlotManager.Command.OpenLayout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_OPEN;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_OPEN_TOOLTIP;
            command.AddIcon(Resources.IMG_OpenLayout);
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveLayout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_SAVE;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_SAVE_TOOLTIP;
            command.AddIcon(Resources.IMG_SaveLayout);
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.OpenMeasurement";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENT_OPEN;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENT_OPEN_TOOLTIP;
            command.AddIcon(Resources.IMG_OpenMeasurement);
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ShowMeasurementConfiguration";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENT_CONFIGURATION;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENT_CONFIGURATION_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // The blocks from here through SaveStopTriggerAs set text only; none calls AddIcon.
            commandID = "PlotManager.Command.RemoveConfiguration";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_REMOVE;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_REMOVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveConfigurationAs";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_SAVE_AS;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_SAVE_AS_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.CloseLayout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_CLOSE;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_CLOSE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.RemoveLayout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_REMOVE;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_REMOVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveLayoutAs";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_SAVE_AS;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_SAVE_AS_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.CloseMeasurement";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENT_CLOSE;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENT_CLOSE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.RemoveMeasurement";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_MEASUREMENT_REMOVE;
            command.Tooltip = Resources.CMDID_MENU_MEASUREMENT_REMOVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Saving, removing and saving-as for triggers come as two parallel sets of three,
            // start then stop. The sets differ only by START/STOP in their IDs and resource names.
            commandID = "PlotManager.Command.SaveStartTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_SAVE;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_SAVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.RemoveStartTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_REMOVE;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_REMOVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveStartTriggerAs";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_SAVE_AS;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_SAVE_AS_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveStopTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_SAVE;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_SAVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.RemoveStopTrigger";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_REMOVE;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_REMOVE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.SaveStopTriggerAs";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_SAVE_AS;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_SAVE_AS_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Trigger logging sets only a caption. Tooltip is never assigned here and Description
            // is not copied from it, so both keep whatever values the command had when the site
            // returned it.
            commandID = "PlotManager.Command.TriggerLogging";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_LOG;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Of the three properties commands, only the configuration one gets an icon; the start
            // and stop trigger properties commands below are text only.
            commandID = "PlotManager.Command.ShowConfigurationProperties";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_CONFIGURATION_PROPERTIES;
            command.Tooltip = Resources.CMDID_MENU_CONFIGURATION_PROPERTIES_TOOLTIP;
            command.Description = command.Tooltip;
            command.AddIcon(Resources.IMG_ShowConfigurationProperties);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ShowStartProperties";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_START_PROPERTIES;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_START_PROPERTIES_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ShowStopProperties";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_TRIGGER_STOP_PROPERTIES;
            command.Tooltip = Resources.CMDID_MENU_TRIGGER_STOP_PROPERTIES_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ShowLayout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_SHOW;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_SHOW_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // Showing and hiding the layout grid are two separate commands rather than one toggle,
            // each with its own ID and texts.
            commandID = "PlotManager.Command.ShowLayoutGrid";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_GRID_SHOW;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_GRID_SHOW_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add( commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.HideLayoutGrid";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_MENU_LAYOUT_GRID_HIDE;
            command.Tooltip = Resources.CMDID_MENU_LAYOUT_GRID_HIDE_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // The context-menu layout commands use IDs with a ContextMenu segment and the
            // CONTEXTMENU resource strings. Their wording can therefore differ from the menu
            // versions registered earlier, and both sets sit in Commands side by side.
            commandID = "PlotManager.Command.ContextMenu.Add1x1Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_1X1;
            command.Tooltip = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_1X1_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ContextMenu.Add1x2Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_1X2;
            command.Tooltip = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_1X2_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ContextMenu.Add2x1Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_2X1;
            command.Tooltip = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_2X1_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.ContextMenu.Add2x2Layout";
            command = site.GetCommand(commandID);
            command.Caption = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_2X2;
            command.Tooltip = Resources.CMDID_CONTEXTMENU_LAYOUTS_ADD_NEW_2X2_TOOLTIP;
            command.Description = command.Tooltip;
            Commands.Add(commandID, new IFrameCommandImpl(command));

            // The last three commands get only an icon. No caption, tooltip or description is set
            // here, so their text is left as the site returned it.
            commandID = "PlotManager.Command.AddLayout";
            command = site.GetCommand(commandID);
            command.AddIcon(Resources.IMG_Layout);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.AddStartTrigger";
            command = site.GetCommand(commandID);
            command.AddIcon(Resources.IMG_StartTrigger);
            Commands.Add(commandID, new IFrameCommandImpl(command));

            commandID = "PlotManager.Command.AddStopTrigger";
            command = site.GetCommand(commandID);
            command.AddIcon(Resources.IMG_Trigger);
            Commands.Add(commandID, new IFrameCommandImpl(command));
        }

        /// <summary>
        /// Returns the wrapper registered under commandID, typed as IFrameCommand. It returns null
        /// when the ID is unknown or DefineCommands has not run yet. For example,
        /// "PlotManager.Command.Save" finds the Save entry, while the same ID in different casing
        /// returns null. A null commandID makes TryGetValue throw ArgumentNullException rather than
        /// return null.
        /// </summary>
        internal static IFrameCommand GetCommand(string commandID)
        {
            IFrameCommandImpl frameCommandImpl;

            // TryGetValue is used instead of the indexer so that a missing key yields the out
            // value's default, null, instead of a KeyNotFoundException. Its bool result is ignored
            // because the null already signals the miss.
            Commands.TryGetValue(commandID, out frameCommandImpl);

            // The static return type is the framework's IFrameCommand, so callers work with that
            // interface rather than with the wrapper type.
            return frameCommandImpl;
        }

        #endregion
    }
}
