/*
 * Runs start and stop trigger rules through the host's commands, navigator and drop support, the
 * Trigger editor's WinForms controls and the description dialog. xUnit builds a new instance for
 * each test. The constructor resets the host, swaps the parametrization's active model for the
 * model under Data/Model, then writes, activates and opens Config1.xml. Dispose undoes this
 * afterwards. NewRule answers the description dialog through host.WhenShown before it triggers the
 * command. Control looks up editor or dialog controls by name, and DropStartSignal drives the
 * editor's drag handlers as a Signal Selector drop would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using MDLDParameterizationInternalLib;
using torneTec.Common;
using torneTec.Common.DataTypes;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Visualization.Layouter;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// Start and stop trigger rules (J25-J30) as the host runs them: menu commands, the navigator's context menus and
  /// drops, the Trigger editor tool window and the description dialog, in an open configuration of the model of
  /// tests/Data/Model that the parametrization has active.
  /// </summary>
  [Collection("Host")]
  public sealed class TriggerTests : IDisposable
  {
    /// <summary>
    /// Paths of the configuration's trigger nodes as Find and NavigatorCommand take them; a rule's
    /// item is a child, as in StopNode + "/Stop1.xml".
    /// </summary>
    private const string StartNode = "Config1.xml/Start_Triggers", StopNode = "Config1.xml/Stop_Triggers";
    /// <summary>
    /// The folder of the test assembly, under which Data/Model is looked up.
    /// </summary>
    private static readonly string Output = Path.GetDirectoryName(typeof(TriggerTests).Assembly.Location);
    private readonly HostFixture host;
    private readonly MDLDParameterization parametrization = ComponentsCollectionAdapter.Instance.GetInterface<MDLDParameterization>();
    /// <summary>
    /// The model that was active before the test, restored in Dispose.
    /// </summary>
    private readonly ModelConfigurationInfo previousModel;
    /// <summary>
    /// The Trigger editor's tool window content; the one-argument Control helper searches its
    /// controls.
    /// </summary>
    private readonly TriggerEditControl editor;
    public TriggerTests(HostFixture host)
    {
      this.host = host;
      // Reset runs first so that no configuration or rule from an earlier test is still active
      // during setup.
      host.Reset();
      previousModel = parametrization.ActiveModelConfiguration;
      string model = Path.Combine(Output, "Data", "Model");
      parametrization.ActiveModelConfiguration = new ModelConfigurationInfo
      {
        ActivePlatform = PlatformConstants.pcSimulink,
        ModelPath = Path.Combine(model, "VehicleModel.mdl"),
        MATLABWorkingDirectory = model,
        ActualModelStructureFile = Path.Combine(model, "VehicleModel.xml")
      };
      // A configuration written as the configuration manager writes a new one, activated from the pool and opened.
      ILayoutConfigurationManager configurations = host.Configurations;
      // The file dialog answer is queued before Activate, because the command reads the
      // configuration name from that queue.
      Assert.True(configurations.CreateLayoutConfigurationInstance("Config1.xml").Save(configurations.CreateLayoutConfigurationSerializerInstance()));
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Config1.xml");
      host.Execute("PlotManager.Command.Activate");
      host.Execute("PlotManager.Command.OpenActive");
      Assert.True(configurations.ActiveLayoutConfiguration.IsOpen);
      // The editor is fetched after opening, once the configuration is loaded.
      editor = (TriggerEditControl)host.Site.ToolWindows["TriggerEditControl"].WindowContent;
    }

    private ITriggerManager Triggers => host.Configurations.TriggerManager;

    public void Dispose()
    {
      // The host is reset before the model is restored. Clearing the queue drops any answer a test
      // left unused, so it cannot answer a later dialog.
      host.Reset();
      parametrization.ActiveModelConfiguration = previousModel;
      DSCRestrictedFileDialogWrapper.Answers.Clear();
    }

    [Fact]
    public void J25_NewStartRuleFromTheMenuAndStopRuleFromTheNavigator()
    {
      // A null item path runs the command from the menu; a node path runs it from that node's
      // context menu.
      NewRule("PlotManager.Command.NewStartTrigger", null, "Start1", "Ann");
      NewRule("PlotManager.Command.NewStopTrigger", StopNode, "Stop1", "Bob");

      Assert.Equal(new[] { "Start1.xml" }, host.Project.Find(StartNode).Children.Select(c => c.Name));
      Assert.Equal(new[] { "Stop1.xml" }, host.Project.Find(StopNode).Children.Select(c => c.Name));
      Assert.Equal(("Ann", "Bob"), (Triggers.ActiveStartTriggerRule.Author, Triggers.ActiveStopTriggerRule.Author));
      Assert.True(Triggers.ActiveStopTriggerRule.IsOpen);
      // Both new rule files must validate against the trigger schema.
      HostFixture.Validate(RuleFile("Start", "Start1.xml"), "Trigger.xsd");
      HostFixture.Validate(RuleFile("Stop", "Stop1.xml"), "Trigger.xsd");
      // The editor shows the new rules: disabled, with the default time limit.
      Assert.True(Control<CheckBox>("cbEnableStartCondition").Enabled);
      Assert.False(Control<CheckBox>("cbEnableStopCondition").Checked);
      Assert.Equal("10", Control<TextBox>("txtStopTimeLimit").Text);
    }

    [Fact]
    public void J26_J30_RemovedStopRuleComesBackByANavigatorDrop()
    {
      NewRule("PlotManager.Command.NewStopTrigger", StopNode, "Stop1", "Bob");
      // Typing into the box updates the rule's time limit, so the save that follows writes 7.5.
      Control<TextBox>("txtStopTimeLimit").Text = "7.5";
      host.NavigatorCommand(StopNode + "/Stop1.xml", "PlotManager.Command.SaveStopTrigger");

      // Removal drops the reference and the navigator child but keeps the file in the pool.
      host.NavigatorCommand(StopNode + "/Stop1.xml", "PlotManager.Command.RemoveStopTrigger");
      Assert.Null(Triggers.ActiveStopTriggerRule);
      Assert.Empty(host.Project.Find(StopNode).Children);
      Assert.True(File.Exists(RuleFile("Stop", "Stop1.xml")));

      // The pool's item of the rule, dragged onto the configuration's nodes.
      var poolItem = new NavigatorItem("Stop1.xml", (int)MdldProjectItemType.mdiSTOP_TRIGGER, host.Project.Find(StopNode).Component, null);
      var navigator = (IDSNavigatorItemDragDropSupport)host.Project.DragDropSupports.Values.Single();
      // A stop rule is refused on the start node and accepted on the stop node.
      Assert.Equal((int)DsEReturnCodes.rFALSE, navigator.CanDropItem(poolItem, host.Project.Find(StartNode)));
      Assert.Equal((int)DsEReturnCodes.rTRUE, navigator.CanDropItem(poolItem, host.Project.Find(StopNode)));
      navigator.ItemDropped(poolItem, host.Project.Find(StopNode), 0);

      Assert.Equal(new[] { "Stop1.xml" }, host.Project.Find(StopNode).Children.Select(c => c.Name));
      ITriggerRule rule = Triggers.ActiveStopTriggerRule;
      Assert.True(rule.IsOpen);
      // The author and the 7.5 limit are read back from the file, which shows that the earlier
      // save wrote them.
      Assert.Equal(("Bob", 7.5), (rule.Author, rule.TriggerConditions[0].TimeLimit));
      Assert.Equal("7.5", Control<TextBox>("txtStopTimeLimit").Text);
    }

    [Fact]
    public void J26_AStopRuleSavedWithTheStopSignalPlaceholderIsAddedWithoutAMissingSignal()
    {
      NewRule("PlotManager.Command.NewStopTrigger", StopNode, "Stop1", "Bob");
      host.NavigatorCommand(StopNode + "/Stop1.xml", "PlotManager.Command.SaveStopTrigger");
      host.NavigatorCommand(StopNode + "/Stop1.xml", "PlotManager.Command.RemoveStopTrigger");
      // The name that the serializer writes for a stop rule's condition without a signal.
      string file = RuleFile("Stop", "Stop1.xml");
      File.WriteAllText(file, File.ReadAllText(file).Replace(Properties.Resources.IDS_TXT_START_SIGNAL_NAME, Properties.Resources.IDS_TXT_STOP_SIGNAL_NAME));
      // Message lines are counted first so that only lines written by the add are checked below.
      int shown = MessageHandler.Lines.Count;

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Stop1.xml");
      host.NavigatorCommand(StopNode, "PlotManager.Command.AddStopTriggerFromPool");

      Assert.True(Triggers.ActiveStopTriggerRule.IsOpen);
      Assert.DoesNotContain(MessageHandler.Lines.Skip(shown), l => l.Contains(Properties.Resources.IDS_TXT_STOP_SIGNAL_NAME) || l.Contains("Stop1.xml' could not be read"));
    }

    [Fact]
    public void J27_StartRuleEditedSavedRemovedAndAddedAgainFromThePoolKeepsItsConditions()
    {
      NewRule("PlotManager.Command.NewStartTrigger", null, "Start1", "Ann");
      // Single throws unless exactly one simulation measurement is named Vehicle.
      IMeasurement vehicle = host.Configurations.MeasurementManager.SimulationMeasurements.Single(m => m.Name == "Vehicle");

      // The user enables the rule, chooses the signal condition, drops a signal from the Signal Selector and sets
      // value, delay and edge.
      Control<CheckBox>("cbEnableStartCondition").Checked = true;
      Control<RadioButton>("rbtnStartTrigger").Checked = true;
      TextBox signalName = Control<TextBox>("txtStartSignalName");
      DropStartSignal(vehicle, "Chassis.v_x");
      Control<TextBox>("txtStartSignalValue").Text = "2.5";
      Control<TextBox>("txtStartDelay").Text = "0.5";
      // Index 0 of the term list; after the reload it must read back as NegativeEdge.
      Control<ComboBox>("cmbStartTriggerTerm").SelectedIndex = 0;
      // The first tab's title ends with '*' while the rule has unsaved edits; after the reload the
      // rule is no longer dirty.
      Assert.EndsWith("*", Control<TabControl>("tcTrigger").TabPages[0].Text);

      host.NavigatorCommand(StartNode + "/Start1.xml", "PlotManager.Command.SaveStartTrigger");
      HostFixture.Validate(RuleFile("Start", "Start1.xml"), "Trigger.xsd");
      host.NavigatorCommand(StartNode + "/Start1.xml", "PlotManager.Command.RemoveStartTrigger");
      Assert.Null(Triggers.ActiveStartTriggerRule);
      // Removing the rule also empties the signal box.
      Assert.Equal("", signalName.Text);

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Start1.xml");
      host.NavigatorCommand(StartNode, "PlotManager.Command.AddStartTriggerFromPool");

      ITriggerRule rule = Triggers.ActiveStartTriggerRule;
      ITriggerCondition condition = rule.TriggerConditions.Single();
      Assert.Equal(EnableTriggerState.Enabled, rule.IsTriggerEnabled);
      Assert.Equal((ConditionType.Signal, 2.5, 0.5, TriggerOperand.NegativeEdge), (condition.ConditionType, condition.SignalValue, condition.DelayValue, condition.TriggerOperandItem.TriggerTerm));
      // Same, not Equal: the reloaded condition must point to the measurement's own signal object.
      Assert.Same(vehicle.FindSignal("Chassis.v_x", SignalType.ModelNamespace), condition.TriggerSignal);
      // The box shows the measurement's name and the signal path joined by " : ".
      Assert.Equal("Vehicle : Chassis.v_x", signalName.Text);
      Assert.True(Control<RadioButton>("rbtnStartTrigger").Checked);
      Assert.False(rule.IsTriggerRuleDirty);
    }

    [Fact]
    public void J27_NumbersTypedWithAPointAreReadAndShownAlikeUnderADecimalCommaCulture()
    {
      NewRule("PlotManager.Command.NewStartTrigger", null, "Start1", "Ann");
      // The thread's culture is kept and restored in finally, so later tests run under their own
      // culture.
      CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      // de-DE uses a decimal comma, yet "2.5" must still be read as 2.5 and shown as "2.5" again
      // after the reload.
      Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        Control<TextBox>("txtStartTimeLimit").Text = "2.5";
        Assert.Equal(2.5, Triggers.ActiveStartTriggerRule.TriggerConditions[0].TimeLimit);

        // Saved, removed and added again from the pool, the rule is shown as it was typed.
        host.NavigatorCommand(StartNode + "/Start1.xml", "PlotManager.Command.SaveStartTrigger");
        host.NavigatorCommand(StartNode + "/Start1.xml", "PlotManager.Command.RemoveStartTrigger");
        DSCRestrictedFileDialogWrapper.Answers.Enqueue("Start1.xml");
        host.NavigatorCommand(StartNode, "PlotManager.Command.AddStartTriggerFromPool");
        Assert.Equal("2.5", Control<TextBox>("txtStartTimeLimit").Text);
        Assert.Equal(2.5, Triggers.ActiveStartTriggerRule.TriggerConditions[0].TimeLimit);
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
    }

    [Fact]
    public void J28_PropertiesOfTheActiveRuleStoreAuthorAndComment()
    {
      NewRule("PlotManager.Command.NewStopTrigger", StopNode, "Stop1", "Bob");
      string shownAuthor = null;
      DescriptionDialog shown = null;

      // The handler runs when the dialog shows. It records the author shown at that moment, types
      // new values and presses OK.
      host.WhenShown<DescriptionDialog>(dialog =>
      {
        shown = dialog;
        shownAuthor = Control<TextBox>(dialog, "txtAuthor").Text;
        Control<TextBox>(dialog, "txtAuthor").Text = "Eve";
        Control<TextBox>(dialog, "txtDescriptionText").Text = "stops at the end of the track";
        Control<Button>(dialog, "btnOK").PerformClick();
      });
      host.NavigatorCommand(StopNode + "/Stop1.xml", "PlotManager.Command.ShowStopProperties");
      Assert.Null(host.DialogFailure);

      ITriggerRule rule = Triggers.ActiveStopTriggerRule;
      Assert.Equal("Bob", shownAuthor);
      Assert.Equal(("Eve", "stops at the end of the track"), (rule.Author, rule.Comment));
      // The new properties only mark the rule dirty; nothing is saved to its file here.
      Assert.True(rule.IsTriggerRuleDirty);
      // The dialog is released with its window and controls once it is closed.
      Assert.True(shown.IsDisposed);
    }

    [Fact]
    public void J29_SaveAsWritesTheRuleToANewFileThatReplacesTheReference()
    {
      NewRule("PlotManager.Command.NewStartTrigger", null, "Start1", "Ann");
      Control<TextBox>("txtStartTimeLimit").Text = "2.5";

      // The new file name is taken from the queued dialog answer.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Start2.xml");
      host.NavigatorCommand(StartNode + "/Start1.xml", "PlotManager.Command.SaveStartTriggerAs");

      // The new file replaces the reference, so Start2.xml is the only child left under the node.
      Assert.Equal(new[] { "Start2.xml" }, host.Project.Find(StartNode).Children.Select(c => c.Name));
      ITriggerRule rule = Triggers.ActiveStartTriggerRule;
      Assert.Equal(("Start2.xml", "Ann", 2.5), (rule.Name, rule.Author, rule.TriggerConditions[0].TimeLimit));
      Assert.True(rule.IsOpen);
      HostFixture.Validate(RuleFile("Start", "Start2.xml"), "Trigger.xsd");
      // The first file stays as it was saved.
      Assert.Equal("10", XDocument.Load(RuleFile("Start", "Start1.xml")).Descendants("TimeValue").Single().Value);
    }

    [Fact]
    public void TriggerLoggingCommandSwitchesTheLogThatWritesTheTriggerSignalsLines()
    {
      const string Logging = "PlotManager.Command.TriggerLogging";
      NewRule("PlotManager.Command.NewStartTrigger", null, "Start1", "Ann");
      Assert.True(host.IsEnabled(Logging));
      // The first Execute switches logging on and checks the command; the second Execute below
      // switches it off again.
      host.Execute(Logging);
      Assert.True(host.IsEnabled(Logging) && ComponentCommands.Commands[Logging].Checked);
      int written = MessageHandler.Lines.Count;

      Control<CheckBox>("cbEnableStartCondition").Checked = true;
      Control<RadioButton>("rbtnStartTrigger").Checked = true;
      DropStartSignal(host.Configurations.MeasurementManager.SimulationMeasurements[0], "Chassis.v_x");

      // Contains on a sequence of strings needs a line exactly equal to this text among the lines
      // written after the drop.
      Assert.Contains("Measurement:AddTriggerSignal", MessageHandler.Lines.Skip(written));
      host.Execute(Logging);
      Assert.False(host.IsEnabled(Logging) && ComponentCommands.Commands[Logging].Checked);
    }

    /// <summary>Drops the collector's signal from the Signal Selector on the start rule's signal box, as the user does.</summary>
    private void DropStartSignal(IMeasurement measurement, string signalPath)
    {
      TextBox signalName = Control<TextBox>("txtStartSignalName");
      // The data carries a list of measurement ID and signal path pairs in the variable
      // description format; here the list holds one pair.
      var drop = new DragEventArgs(new DataObject(ClipboardDataFormats.VariableDescription,
        new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(measurement.MeasurementID, signalPath) }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
      // The handlers are called directly with the text box as sender; DragEnter must grant Copy
      // before the drop itself is handled.
      editor.DragEnterEventHandler(signalName, drop);
      Assert.Equal(DragDropEffects.Copy, drop.Effect);
      editor.DropEventHandler(signalName, drop);
    }

    private string RuleFile(string kind, string name)
    {
      // For example, ("Stop", "Stop1.xml") gives ProjectFolder/Triggers/Stop Triggers/Stop1.xml.
      return Path.Combine(host.ProjectFolder, "Triggers", kind + " Triggers", name);
    }

    /// <summary>Creates a rule from the menu (itemPath null) or the navigator item's context menu; the user names it.</summary>
    private void NewRule(string commandID, string itemPath, string name, string author)
    {
      // The handler is registered before the command so that the dialog the command opens is
      // answered with the given name and author.
      host.WhenShown<DescriptionDialog>(dialog =>
      {
        Control<TextBox>(dialog, "txtName").Text = name;
        Control<TextBox>(dialog, "txtAuthor").Text = author;
        Control<Button>(dialog, "btnOK").PerformClick();
      });
      if (itemPath == null)
      {
        host.Execute(commandID);
      }
      else
      {
        host.NavigatorCommand(itemPath, commandID);
      }
      Assert.Null(host.DialogFailure);
    }

    /// <summary>Checks the file against the shipped schema.</summary>

    private T Control<T>(string name) where T : Control
    {
      return Control<T>(editor, name);
    }

    private static T Control<T>(Control parent, string name) where T : Control
    {
      // Find with true also searches nested controls, and Single requires exactly one control with
      // that name.
      return (T)parent.Controls.Find(name, true).Single();
    }

  }
}
