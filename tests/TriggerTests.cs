using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.Configuration;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Model;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerMessages;
using torneTec.Scenario.Algorithms.FactoryManager.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.Visualization.Layouter;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// Start and stop trigger rules: their file, the Trigger editor and the properties dialog. The
  /// project's pool is a temporary folder; the schema comes from the plug-in's output folder.
  /// </summary>
  public class TriggerTests : IDisposable
  {
    private readonly string storage = Path.Combine(Path.GetTempPath(), "TriggerTests-" + Guid.NewGuid());
    private readonly List<string> links = new List<string>();
    private readonly MessageManager messages = new MessageManager();
    private readonly IMDLDProjectManagerAdapter project;
    private readonly SerializationHelper serializationHelper;
    private readonly MeasurementManager measurements;
    private readonly ISignal speed;
    private readonly TriggerEditControl editor;
    private readonly TriggerSerializer serializer;
    private Exception dialogFailure;
    private readonly IEnvironmentAccessor hostEnvironment = ServiceProviderAdapter.EnvironmentAccessor;

    public TriggerTests()
    {
      MessageHandler.Interactive = false;
      Directory.CreateDirectory(storage);

      // The schemas folder is set as the host's profile gives it: appended to the installation folder.
      string installation = Path.GetDirectoryName(typeof(TriggerRule).Assembly.Location);
      IReadSettings settings = Fake<IReadSettings>.Of(("IsSet", a => true), ("ReadString", a => "/Schemas"));
      ServiceProviderAdapter.EnvironmentAccessor = Fake<IEnvironmentAccessor>.Of(
        ("get_InstallationSetPath", a => installation), ("get_ReadSettings", a => settings));
      ((IFactoryManagerInternal)FactoryManager.Instance).AddFactory(Fake<IApplicationWrapperHolder>.Of(), true);

      project = Fake<IMDLDProjectManagerAdapter>.Of(
        ("GetStoragePath", a => storage),
        ("SetItemDirtyFlag", a => true),
        ("IsFileInPoolMissing", a => false),
        ("AddFile", a => true),
        ("AddSubLink", a => { links.Add((string)a[0] + ":" + a[1]); return true; }),
        ("RemoveSubLink", a => links.RemoveAll(l => l.EndsWith((string)a[1])) == 1));
      serializationHelper = new SerializationHelper(project, new ProfileAdapter());

      // The model's signals come from its model-structure file, as when a configuration opens.
      var model = new ModelStructure(Path.Combine(installation, "Data", "TriggerModelStructure.xml"), default(ModelTopologyType), messages, serializationHelper);
      Assert.True(model.Open());
      measurements = new MeasurementManager(project, null, serializationHelper, messages, null, null);
      measurements.MeasurementDocuments.AddRange(model.GetSimulationMeasurements());
      speed = measurements.GetSignal("Model/Vehicle", "Vehicle/v");
      Assert.NotNull(speed);

      editor = new TriggerEditControl(messages) { MeasurementManager = measurements };
      serializer = new TriggerSerializer(serializationHelper, editor, messages, project) { MeasurementManager = measurements };
    }

    public void Dispose()
    {
      editor.Dispose();
      Directory.Delete(storage, true);
      ServiceProviderAdapter.EnvironmentAccessor = hostEnvironment;
    }

    [Fact]
    public void SavedRulesReadBackAsTheSameRules()
    {
      var start = new TriggerRule(TriggerType.StartTrigger, "Ann", "after 7.5 s", "Start1.xml", EnableTriggerState.Enabled, editor, messages, measurements, project);
      start.TriggerConditions[0].TimeLimit = 7.5;
      var stop = new TriggerRule(TriggerType.StopTrigger, "Bob", "v falls below 2.5", "Stop1.xml", EnableTriggerState.Enabled, editor, messages, measurements, project);
      ITriggerCondition condition = stop.TriggerConditions[0];
      condition.ConditionType = ConditionType.Signal;
      condition.TriggerSignal = speed;
      condition.SignalValue = 2.5;
      condition.DelayValue = 0.25;
      condition.TriggerOperandItem = new TriggerOperandItem(TriggerOperand.NegativeEdge, "falling edge");

      foreach (TriggerRule saved in new[] { start, stop })
      {
        Assert.True(saved.Save(serializer));
        // Reading checks the file against the shipped Trigger.xsd first.
        var read = new TriggerRule(saved.Type, editor, messages, measurements, project) { Name = saved.Name };
        Assert.True(read.Load(serializer));

        Assert.Equal(saved.Type, read.Type);
        Assert.Equal(EnableTriggerState.Enabled, read.IsTriggerEnabled);
        Assert.Equal((saved.Author, saved.Comment), (read.Author, read.Comment));
        ITriggerCondition expected = saved.TriggerConditions.Single(), actual = read.TriggerConditions.Single();
        Assert.Equal(expected.ConditionType, actual.ConditionType);
        Assert.Equal((expected.TimeLimit, expected.SignalValue, expected.DelayValue), (actual.TimeLimit, actual.SignalValue, actual.DelayValue));
        Assert.Equal(expected.TriggerOperandItem.TriggerTerm, actual.TriggerOperandItem.TriggerTerm);
        Assert.Equal(expected.TriggerSignal.FullPath, actual.TriggerSignal.FullPath);
      }
      Assert.Same(speed, measurements.GetSignal("Model/Vehicle", stop.TriggerConditions[0].TriggerSignal.FullPath));
    }

    [Fact]
    public void NewStartRuleEditedSavedRemovedAndAddedAgainKeepsItsConditions()
    {
      ILayoutConfiguration configuration = Fake<ILayoutConfiguration>.Of(
        ("get_Name", a => "Config1.xml"), ("get_IsOpen", a => true), ("set_IsDirty", a => null));
      var triggerManager = new TriggerManager(messages, measurements, serializer, project, serializationHelper, editor, null, null,
        Fake<ILayoutConfigurationManager>.Of(("get_ActiveLayoutConfiguration", a => configuration)));
      editor.TriggerManager = triggerManager;

      // New rule: the user names it in the description dialog.
      WhenShown<DescriptionDialog>(dialog =>
      {
        Control<TextBox>(dialog, "txtName").Text = "Start1";
        Control<TextBox>(dialog, "txtAuthor").Text = "Ann";
        Control<Button>(dialog, "btnOK").PerformClick();
      });
      triggerManager.NewTriggerRuleFromRestictedFileDialog(TriggerType.Start);
      Assert.Null(dialogFailure);
      Assert.Equal(new[] { "Config1.xml/Start_Triggers:Triggers\\Start Triggers\\Start1.xml" }, links);
      ITriggerRule rule = triggerManager.ActiveStartTriggerRule;
      Assert.True(rule.IsOpen);

      // The user enables it, chooses the signal condition, drops a signal and sets value, delay and edge.
      Control<CheckBox>(editor, "cbEnableStartCondition").Checked = true;
      Control<RadioButton>(editor, "rbtnStartTrigger").Checked = true;
      TextBox signalName = Control<TextBox>(editor, "txtStartSignalName");
      var drop = new DragEventArgs(new DataObject(ClipboardDataFormats.VariableDescription,
        new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(speed.MeasurementID, speed.FullPath) }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
      editor.DragEnterEventHandler(signalName, drop);
      Assert.Equal(DragDropEffects.Copy, drop.Effect);
      editor.DropEventHandler(signalName, drop);
      Control<TextBox>(editor, "txtStartSignalValue").Text = "2.5";
      Control<TextBox>(editor, "txtStartDelay").Text = "0.5";
      Control<ComboBox>(editor, "cmbStartTriggerTerm").SelectedIndex = 0;

      Assert.Equal(EnableTriggerState.Enabled, rule.IsTriggerEnabled);
      ITriggerCondition condition = rule.TriggerConditions[0];
      Assert.Equal((ConditionType.Signal, 2.5, 0.5, TriggerOperand.NegativeEdge), (condition.ConditionType, condition.SignalValue, condition.DelayValue, condition.TriggerOperandItem.TriggerTerm));
      Assert.Same(speed, condition.TriggerSignal);
      Assert.EndsWith("*", Control<TabControl>(editor, "tcTrigger").TabPages[0].Text);

      triggerManager.SaveTrigger("Start1.xml", TriggerType.Start);
      triggerManager.RemoveTriggerReference("Start1.xml", TriggerType.Start);
      Assert.Null(triggerManager.ActiveStartTriggerRule);
      Assert.Empty(links);

      Assert.True(triggerManager.ActivateTrigger("Start1.xml", TriggerType.Start));
      triggerManager.OpenTrigger("Start1.xml", TriggerType.Start);
      condition = triggerManager.ActiveStartTriggerRule.TriggerConditions[0];
      Assert.Equal(EnableTriggerState.Enabled, triggerManager.ActiveStartTriggerRule.IsTriggerEnabled);
      Assert.Equal((ConditionType.Signal, 2.5, 0.5, TriggerOperand.NegativeEdge), (condition.ConditionType, condition.SignalValue, condition.DelayValue, condition.TriggerOperandItem.TriggerTerm));
      Assert.Same(speed, condition.TriggerSignal);
      Assert.Equal("Vehicle : Vehicle/v", signalName.Text);
      Assert.True(Control<RadioButton>(editor, "rbtnStartTrigger").Checked);
    }

    [Fact]
    public void PropertiesDialogStoresAuthorAndComment()
    {
      var rule = new TriggerRule(TriggerType.StopTrigger, "Ann", "old", "Stop1.xml", EnableTriggerState.Disabled, editor, messages, measurements, project);
      rule.IsTriggerRuleDirty = false;
      string shownAuthor = null;

      WhenShown<DescriptionDialog>(dialog =>
      {
        shownAuthor = Control<TextBox>(dialog, "txtAuthor").Text;
        Control<TextBox>(dialog, "txtAuthor").Text = "Bob";
        Control<TextBox>(dialog, "txtDescriptionText").Text = "stops at the end of the track";
        Control<Button>(dialog, "btnOK").PerformClick();
      });
      rule.ShowPropertiesDialog();

      Assert.Null(dialogFailure);
      Assert.Equal("Ann", shownAuthor);
      Assert.Equal(("Bob", "stops at the end of the track"), (rule.Author, rule.Comment));
      Assert.True(rule.IsTriggerRuleDirty);
    }

    private static T Control<T>(Control parent, string name) where T : Control
    {
      return (T)parent.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Acts as the user on the next shown dialog of a kind, from inside its modal loop; a failure is
    /// kept in <see cref="dialogFailure"/> and closes the dialog.
    /// </summary>
    private void WhenShown<TForm>(Action<TForm> user) where TForm : Form
    {
      EventHandler idle = null;
      idle = (sender, e) =>
      {
        TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
        if (form == null)
        {
          return;
        }
        Application.Idle -= idle;
        try
        {
          user(form);
        }
        catch (Exception exception)
        {
          dialogFailure = exception;
          form.Close();
        }
      };
      Application.Idle += idle;
    }
  }
}
