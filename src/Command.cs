/*
 * Holds the string IDs of the plot manager's commands as compile-time constants. Each value is a
 * distinct "PlotManager.Command." string, grouped by where the command appears: main commands
 * first, then the configuration tree's context menu, the tree root nodes, the layout context menu
 * and the ribbon menu. The constant name and its string often differ, so search for both when
 * tracing a command.
 */
namespace torneTec.ModelDesk.PlotManager
{
    /// <summary>
    /// Every value is unique. A new ID must keep that, or two commands would share one key.
    /// </summary>
    internal static class Command
    {
        internal const string ID_PLOTMANAGER_TEST = "PlotManager.Command.TestCommand";
        internal const string ID_PLOTMANAGER_FILE_NEW = "PlotManager.Command.NewFile";
        internal const string ID_LOG_CONTROLBAR_TAB = "PlotManager.Command.LogControlbarTab";
        internal const string ID_EDIT_CONTROLBAR_TAB = "PlotManager.Command.EditControlbarTab";
        internal const string ID_PLOTTING_START = "PlotManager.Command.StartPlotting";
        internal const string ID_PLOTTING_STOP = "PlotManager.Command.StopPlotting";
        /// <summary>
        /// The string is just "New", not something mentioning configurations.
        /// </summary>
        internal const string ID_CONFIGURATION_NEW = "PlotManager.Command.New";
        internal const string ID_CONFIGURATION_CLOSE = "PlotManager.Command.CloseConfiguration";
        internal const string ID_SIMULATION_CONTROL_START = "PlotManager.Command.StartSimulationControl";
        internal const string ID_SIMULATION_CONTROL_STOP = "PlotManager.Command.StopSimulationControl";
        /// <summary>
        /// Activating from the pool uses the plain value "Activate".
        /// </summary>
        internal const string ID_CONFIGURATION_ACTIVATE_FROM_POOL = "PlotManager.Command.Activate";
        internal const string ID_CONFIGURATION_SAVE = "PlotManager.Command.Save";
        /// <summary>
        /// Despite the constant name, the value is "OpenActive".
        /// </summary>
        internal const string ID_CONFIGURATION_OPEN = "PlotManager.Command.OpenActive";
        /// <summary>
        /// The four grid-size variants here differ from the context-menu ones further down only by
        /// the missing ".ContextMenu." segment, so the two sources stay distinguishable.
        /// </summary>
        internal const string ID_LAYOUTS_ADD_NEW_1X1 = "PlotManager.Command.Add1x1Layout";
        internal const string ID_LAYOUTS_ADD_NEW_1X2 = "PlotManager.Command.Add1x2Layout";
        internal const string ID_LAYOUTS_ADD_NEW_2X1 = "PlotManager.Command.Add2x1Layout";
        internal const string ID_LAYOUTS_ADD_NEW_2X2 = "PlotManager.Command.Add2x2Layout";
        /// <summary>
        /// The value "AddReference" does not mention layouts.
        /// </summary>
        internal const string ID_LAYOUTS_ADD_REFERENCE_FROM_POOL = "PlotManager.Command.AddReference";
        /// <summary>
        /// Measurement constants use "Capture" in their values, e.g. "SaveCapture" and
        /// "AddCaptureFromPool".
        /// </summary>
        internal const string ID_MEASUREMENTS_SAVE_RESULTS = "PlotManager.Command.SaveCapture";
        internal const string ID_MEASUREMENTS_ADD_REFERENCE_FROM_POOL = "PlotManager.Command.AddCaptureFromPool";
        /// <summary>
        /// Start and stop triggers each have their own new and add-from-pool IDs, and their values
        /// differ only in "Start" versus "Stop".
        /// </summary>
        internal const string ID_TRIGGER_START_NEW = "PlotManager.Command.NewStartTrigger";
        internal const string ID_TRIGGER_STOP_NEW = "PlotManager.Command.NewStopTrigger";
        internal const string ID_TRIGGER_START_ADD_REFERENCE_FROM_POOL = "PlotManager.Command.AddStartTriggerFromPool";
        internal const string ID_TRIGGER_STOP_ADD_REFERENCE_FROM_POOL = "PlotManager.Command.AddStopTriggerFromPool";
        
        // Commands for context menu in configuration tree
        internal const string ID_LAYOUT_OPEN = "PlotManager.Command.OpenLayout";
        internal const string ID_LAYOUT_SAVE = "PlotManager.Command.SaveLayout";
        internal const string ID_MEASUREMENT_OPEN = "PlotManager.Command.OpenMeasurement";
        internal const string ID_MEASUREMENT_CONFIGURATION = "PlotManager.Command.ShowMeasurementConfiguration";
        internal const string ID_CONFIGURATION_REMOVE = "PlotManager.Command.RemoveConfiguration";
        internal const string ID_CONFIGURATION_SAVE_AS = "PlotManager.Command.SaveConfigurationAs";
        internal const string ID_LAYOUT_CLOSE = "PlotManager.Command.CloseLayout";
        internal const string ID_LAYOUT_REMOVE = "PlotManager.Command.RemoveLayout";
        internal const string ID_LAYOUT_SAVE_AS = "PlotManager.Command.SaveLayoutAs";
        internal const string ID_MEASUREMENT_CLOSE = "PlotManager.Command.CloseMeasurement";
        internal const string ID_MEASUREMENT_REMOVE = "PlotManager.Command.RemoveMeasurement";
        /// <summary>
        /// Save, remove and save-as exist once for start triggers and once for stop triggers.
        /// </summary>
        internal const string ID_TRIGGER_START_SAVE = "PlotManager.Command.SaveStartTrigger";
        internal const string ID_TRIGGER_START_REMOVE = "PlotManager.Command.RemoveStartTrigger";
        internal const string ID_TRIGGER_START_SAVE_AS = "PlotManager.Command.SaveStartTriggerAs";
        internal const string ID_TRIGGER_STOP_SAVE = "PlotManager.Command.SaveStopTrigger";
        internal const string ID_TRIGGER_STOP_REMOVE = "PlotManager.Command.RemoveStopTrigger";
        internal const string ID_TRIGGER_STOP_SAVE_AS = "PlotManager.Command.SaveStopTriggerAs";
        /// <summary>
        /// A single logging ID serves triggers, with no start/stop split.
        /// </summary>
        internal const string ID_TRIGGER_LOG = "PlotManager.Command.TriggerLogging";

        // Commands for context menu of units-/triggers-/measurements-/configuration-/layouts-tree root node
        internal const string ID_CONFIGURATION_PROPERTIES = "PlotManager.Command.ShowConfigurationProperties";
        /// <summary>
        /// Start and stop trigger properties use separate IDs, unlike the single
        /// configuration-properties ID above.
        /// </summary>
        internal const string ID_TRIGGER_START_PROPERTIES = "PlotManager.Command.ShowStartProperties";
        internal const string ID_TRIGGER_STOP_PROPERTIES = "PlotManager.Command.ShowStopProperties";

        // Commands for context menu of Layouts
        internal const string ID_LAYOUT_SHOW = "PlotManager.Command.ShowLayout";
        internal const string ID_LAYOUT_GRID_SHOW = "PlotManager.Command.ShowLayoutGrid";
        internal const string ID_LAYOUT_GRID_HIDE = "PlotManager.Command.HideLayoutGrid";
        /// <summary>
        /// The ".ContextMenu." segment keeps these distinct from the ribbon/toolbar layout IDs with
        /// the same grid sizes.
        /// </summary>
        internal const string ID_LAYOUTS_ADD_NEW_1X1_CONTEXT_MENU = "PlotManager.Command.ContextMenu.Add1x1Layout";
        internal const string ID_LAYOUTS_ADD_NEW_1X2_CONTEXT_MENU = "PlotManager.Command.ContextMenu.Add1x2Layout";
        internal const string ID_LAYOUTS_ADD_NEW_2X1_CONTEXT_MENU = "PlotManager.Command.ContextMenu.Add2x1Layout";
        internal const string ID_LAYOUTS_ADD_NEW_2X2_CONTEXT_MENU = "PlotManager.Command.ContextMenu.Add2x2Layout";

        // Ribbonmenu Commands for layouts control
        internal const string ID_RIBBONMENU_ADD_LAYOUT = "PlotManager.Command.AddLayout";
        internal const string ID_RIBBONMENU_ADD_START_TRIGGER = "PlotManager.Command.AddStartTrigger";
        internal const string ID_RIBBONMENU_ADD_STOP_TRIGGER = "PlotManager.Command.AddStopTrigger";
    }
}
