/*
 * Drives layout configurations end to end through the shared HostFixture: the facade's file
 * creation, bound PlotManager commands run as the frame runs them, the configuration manager
 * reached through the fixture, and the data-supply and automation members. The constructor and
 * Dispose both call host.Reset, and xUnit builds a new instance per test, so each test begins with
 * no active configuration and no project files but the model. Dialog answers are queued before the
 * command that shows the dialog: DSCRestrictedFileDialogWrapper.Answers for file choices,
 * MessageHandler.Answers for questions. Recording tests start an acquisition, wait for its stopped
 * event and pump the UI thread before saving or asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using torneTec.Common;
using MDLDParameterizationInternalLib;
using torneTec.CSMatIO.Types;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
using torneTec.ModelDesk.PlotManager.Automation;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.Visualization.Instruments.Plotter;
using torneTec.Visualization.Layouter;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// J6-J15, J44-J51: layout configurations through the facade, its commands and its data-supply and automation
  /// members, on the test host's project (its model: tests/Data/Model).
  /// </summary>
  [Collection("Host")]
  public sealed class ConfigurationTests : IDisposable
  {
    /// <summary>
    /// Shared by every class of the Host collection, so whatever one test leaves in it is seen by
    /// the next.
    /// </summary>
    private readonly HostFixture host;

    public ConfigurationTests(HostFixture host)
    {
      this.host = host;
      // Reset runs before the test as well as after it, so a test does not depend on what ran
      // before it.
      host.Reset();
    }

    public void Dispose()
    {
      host.Reset();
    }

    /// <summary>
    /// Null while no configuration is linked to the experiment, which is the state Reset leaves;
    /// several tests assert on that null.
    /// </summary>
    private ILayoutConfiguration Active => host.Configurations.ActiveLayoutConfiguration;

    /// <summary>
    /// Path of a configuration in the project's pool folder; the file need not exist.
    /// </summary>
    private string ConfigurationFile(string name) => Path.Combine(host.ProjectFolder, "Layout Configurations", name);

    /// <summary>
    /// Navigator lookup below the root with a slash-separated path such as "Cfg.xml/Layouts"; tests
    /// use a null result to show that a configuration is not linked.
    /// </summary>
    private NavigatorItem Link(string name) => host.Project.Find(ProjectManager.RootNodeName + "/" + name);

    /// <summary>J14, J8, J9: a new configuration file, activated from the pool and opened.</summary>
    private void CreateActivateAndOpen(string name)
    {
      // CreateFile takes the bare name; J14 shows the file lands in the pool folder as name +
      // ".xml".
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, name, false));
      // The Activate command shows a restricted file dialog that takes this queued answer, so the
      // answer must be queued before the command runs.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue(name + ".xml");
      host.Execute("PlotManager.Command.Activate");
      // OpenActive opens whatever Activate made active, so these two commands must run in this
      // order.
      host.Execute("PlotManager.Command.OpenActive");
    }

    /// <summary>Adds a 1x1 layout (as automation does) and drops the signal on its plotter.</summary>
    private void AddLayout(string name, string collector, string signal)
    {
      // A 1x1 layout has one group holding one plotter, which the Single call below relies on.
      Assert.True(((LayoutManager)host.Configurations.LayoutManager).AddNewLayout(LayoutType.Layout1x1, name, false));
      // The layout is found by its file name, which carries the .lay extension.
      var layout = (Layout)host.Configurations.LayoutManager.FindLayout(name + ".lay");
      // Single throws unless the open configuration has exactly one collector of that name; J9
      // shows opening loads Vehicle and Driver.
      IMeasurement measurement = host.Configurations.MeasurementManager.SimulationMeasurements.Single(m => m.Name == collector);
      var plotter = layout.InstrumentManager.ToplevelInstruments.GetItem(0).Childs.Cast<PlotterInstrument>().Single();
      // The drop payload is a list of (measurement id, signal path) pairs in the
      // VariableDescription clipboard format.
      var variables = new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(measurement.MeasurementID, signal) };
      plotter.DropData(new DataObject(ClipboardDataFormats.VariableDescription, variables));
    }

    /// <summary>
    /// Runs the UI thread's messages for a while after the acquisition stopped: its reader thread, not joined by
    /// the stop, ends after its last call on the UI thread.
    /// </summary>
    private static void LetTheReaderEnd()
    {
      // The condition is never true, so WaitFor spends its whole timeout argument of 1 instead of
      // returning early; its result is ignored.
      PlottingTests.WaitFor(() => false, 1);
    }


    [Fact]
    public void J14_CreateFileWritesAnEmptyConfigurationThatTheSchemaAccepts()
    {
      // The folder part of the name is dropped: the file is expected in the pool folder as
      // Cfg.xml, not under "elsewhere".
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, @"elsewhere\Cfg.xml", false));

      // Validate throws on the first schema error, so getting past this line means the new empty
      // file is valid.
      HostFixture.Validate(ConfigurationFile("Cfg.xml"), "LayoutConfiguration.xsd");
      // "Cfg" maps to the same Cfg.xml that already exists, so the second create is refused with
      // false.
      Assert.False(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));
      // Creating a file only adds it to the pool; it does not activate it.
      Assert.Null(Active);
    }

    [Fact]
    public void J7_ANewConfigurationAsTheDialogsOkCreatesItIsWrittenActivatedAndOpened()
    {
      // LayoutConfigurationManager.CreateNewLayoutConfiguration after the dialog's OK (NewLayoutConfiguration).
      ILayoutConfiguration created = host.Configurations.CreateLayoutConfigurationInstance("New.xml");
      // Set before Save so the values are written with the file that is then activated.
      created.Author = "me";
      created.SignalBufferSize = 5000;
      Assert.True(created.Save(host.Configurations.CreateLayoutConfigurationSerializerInstance()));
      // Activation here goes through the manager, not the command, so no file-dialog answer is
      // queued.
      Assert.True(host.Configurations.ActivateLayoutConfiguration("New.xml", true));
      Assert.True(host.Configurations.OpenConfiguration());

      Assert.Equal("me", Active.Author);
      Assert.Equal(5000, Active.SignalBufferSize);
      HostFixture.Validate(ConfigurationFile("New.xml"), "LayoutConfiguration.xsd");
      // The static outlives this test; it is put back to the 1000000 that J45 expects as a new
      // configuration's buffer size.
      PlotManagerConstants.VALUESTORE_SIZE = 1000000;
    }

    [Fact]
    public void J8_ActivateFromThePoolLinksTheConfigurationWithItsNodesClosed()
    {
      // Only the pool file exists here; the Activate command links it to the experiment.
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Cfg.xml");

      host.Execute("PlotManager.Command.Activate");

      Assert.Equal("Cfg.xml", Active.Name);
      // Activation links the configuration but leaves it closed.
      Assert.False(Active.IsOpen);
      // The link path is relative to the project folder.
      Assert.Equal(@"Layout Configurations\Cfg.xml", Link("Cfg.xml").LinkedFile);
      Assert.Equal(new[] { "Layouts", "Measurements", "Start_Triggers", "Stop_Triggers" }, Link("Cfg.xml").Children.Select(c => c.Name));
      // The four child nodes exist, but each has the accessible flag cleared.
      Assert.All(Link("Cfg.xml").Children, c => Assert.Equal(0, c.Flags & DSConstants.NIF_ACCESSIBLE));
    }

    [Fact]
    public void J9_OpenTheActiveConfigurationOpensTheModelsMeasurementsAndItsNodes()
    {
      CreateActivateAndOpen("Cfg");

      Assert.True(Active.IsOpen);
      Assert.Equal(ConfigurationState.Open, Active.ConfigurationState);
      // Opening loads the model's collectors as simulation measurements in the order Vehicle,
      // Driver; AddLayout and Record use these names.
      Assert.Equal(new[] { "Vehicle", "Driver" }, Active.MeasurementManager.SimulationMeasurements.Select(m => m.Name));
      // The same nodes that J8 shows inaccessible now carry the accessible flag.
      Assert.All(Link("Cfg.xml").Children, c => Assert.NotEqual(0, c.Flags & DSConstants.NIF_ACCESSIBLE));
    }

    [Fact]
    public void J10_SaveWritesTheLayoutsAndSaveAsMakesTheCopyActive()
    {
      CreateActivateAndOpen("Cfg");
      AddLayout("L1", "Vehicle", "Chassis.v_x");
      // The comment is changed before Save, so both the saved Cfg.xml and the copy written by Save
      // As must carry it.
      Active.Comment = "speed";

      // Save writes Cfg.xml with the L1 reference and writes L1.lay into the Layouts folder.
      host.Execute("PlotManager.Command.Save");
      // Answer for the file dialog that SaveConfigurationAs shows.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Copy.xml");
      host.Execute("PlotManager.Command.SaveConfigurationAs");

      HostFixture.Validate(ConfigurationFile("Cfg.xml"), "LayoutConfiguration.xsd");
      Assert.Equal("L1.lay", XDocument.Load(ConfigurationFile("Cfg.xml")).Root.Element("Layouts").Element("Layout").Value);
      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Layouts", "L1.lay")));
      // Save As makes the copy active and keeps it open; its link replaces Cfg.xml's link, while
      // Cfg.xml itself stays in the pool (it is validated above).
      Assert.Equal("Copy.xml", Active.Name);
      Assert.True(Active.IsOpen);
      Assert.Equal("speed", XDocument.Load(ConfigurationFile("Copy.xml")).Root.Element("Header").Element("Comment").Value);
      Assert.Equal("L1.lay", XDocument.Load(ConfigurationFile("Copy.xml")).Root.Element("Layouts").Element("Layout").Value);
      // Referenced items come from the now active copy.
      Assert.Equal(new[] { "L1.lay" }, host.Facade.GetReferencedItems(ReferencedItemTypes.plotLayout).Cast<string>());
      Assert.NotNull(Link("Copy.xml"));
      Assert.Null(Link("Cfg.xml"));
    }

    [Fact]
    public void J11_CloseAsksAboutUnsavedChangesAndNoDropsThemAndDisablesTheNodes()
    {
      CreateActivateAndOpen("Cfg");
      AddLayout("L1", "Vehicle", "Chassis.v_x");
      // Adding a layout marks the configuration dirty, and that is what makes Close ask the
      // question.
      Assert.True(Active.IsDirty);
      // Message lines before the commands, so only questions raised by this test are counted
      // below.
      int lines = torneTec.Common.MessageHandler.MessageHandler.Lines.Count;

      // Cancel first: the close is abandoned and the configuration stays open and dirty.
      torneTec.Common.MessageHandler.MessageHandler.Answers.Enqueue(torneTec.Common.MessageHandler.DialogResultCode.Cancel);
      host.Execute("PlotManager.Command.CloseConfiguration");
      Assert.True(Active.IsOpen);
      Assert.True(Active.IsDirty);
      // No: the close goes ahead without saving.
      torneTec.Common.MessageHandler.MessageHandler.Answers.Enqueue(torneTec.Common.MessageHandler.DialogResultCode.No);
      host.Execute("PlotManager.Command.CloseConfiguration");

      Assert.False(Active.IsOpen);
      Assert.Equal(ConfigurationState.Closed, Active.ConfigurationState);
      string question = new Messages.IDS_LAYOUTCONFIGURATION_CHANGE("Cfg.xml").Text;
      // The question is logged once per close attempt: once for the Cancel and once for the No.
      Assert.Equal(2, torneTec.Common.MessageHandler.MessageHandler.Lines.Skip(lines).Count(l => l.Contains(question)));
      // Nothing was written: the file's Layouts element is still as empty as CreateFile wrote it.
      Assert.Empty(XDocument.Load(ConfigurationFile("Cfg.xml")).Root.Element("Layouts").Elements());
      Assert.All(Link("Cfg.xml").Children, c => Assert.Equal(0, c.Flags & DSConstants.NIF_ACCESSIBLE));
      // The discarded layout is no longer referenced.
      Assert.Empty(Active.LayoutManager.LayoutDocuments);
      // The discarded layout is gone from the navigator's Layouts node too.
      Assert.Empty(Link("Cfg.xml/Layouts").Children);
    }

    [Fact]
    public void J12_RemoveTheReferenceOfAConfigurationWithALayoutUnlinksIt()
    {
      CreateActivateAndOpen("Cfg");
      AddLayout("L1", "Vehicle", "Chassis.v_x");
      // Saving first leaves no unsaved changes when the configuration is removed.
      host.Execute("PlotManager.Command.Save");
      var states = new List<ConfigurationState>();
      // Records every state change that the manager raises from here on.
      host.Configurations.ConfigurationStateChanged += (sender, state) => states.Add(state);

      host.Execute("PlotManager.Command.RemoveConfiguration");

      // Only the final state is checked.
      Assert.Equal(ConfigurationState.Unloaded, states.Last());
      Assert.Null(Active);
      Assert.Null(Link("Cfg.xml"));
      // Removing the reference unlinks the configuration but keeps its file in the pool.
      Assert.True(File.Exists(ConfigurationFile("Cfg.xml")));
    }

    [Fact]
    public void J13_ChangedPropertiesAsTheDialogsOkStoresThemReopenAndAreSaved()
    {
      CreateActivateAndOpen("Cfg");
      var states = new List<ConfigurationState>();
      host.Configurations.ConfigurationStateChanged += (sender, state) => states.Add(state);

      // LayoutConfiguration.ShowPropertiesDialog after the dialog's OK.
      Active.Author = "me";
      Active.Downsampling = 4;
      Active.SignalBufferSize = 2000;
      // IsDirty is set by hand, as the properties dialog would set it, so Save has something to
      // write.
      Active.IsDirty = true;
      host.Execute("PlotManager.Command.Save");

      // Saving changed recording properties closes and reopens the configuration, in exactly this
      // sequence of states.
      Assert.Equal(new List<ConfigurationState> { ConfigurationState.Closing, ConfigurationState.Closed, ConfigurationState.Open }, states);
      XElement file = XDocument.Load(ConfigurationFile("Cfg.xml")).Root;
      Assert.Equal("me", file.Element("Header").Element("Author").Value);
      Assert.Equal("4", file.Element("DataRecording").Element("Downsampling").Value);
      Assert.Equal("2000", file.Element("DataRecording").Element("SignalBufferSize").Value);
      Active.Downsampling = 1;
      // The static outlives this test; it is put back to the 1000000 that J45 expects.
      PlotManagerConstants.VALUESTORE_SIZE = 1000000;
    }

    [Fact]
    public void J6_AChangedActiveModelReopensTheConfiguration()
    {
      CreateActivateAndOpen("Cfg");
      var states = new List<ConfigurationState>();
      host.Configurations.ConfigurationStateChanged += (sender, state) => states.Add(state);

      // A model-change notification alone sends the open configuration through Closing, Closed and
      // Open.
      host.Facade.ActiveModelChanged();

      Assert.Equal(new List<ConfigurationState> { ConfigurationState.Closing, ConfigurationState.Closed, ConfigurationState.Open }, states);
      Assert.True(Active.IsOpen);

      // A new signal buffer size set through a prepared plotting reopens the configuration; the plotting stays usable.
      IDSPlotting plotting = host.Facade.PreparePlotting("Cfg.xml");
      // Setting the buffer size reopens the configuration; the plotting must stay valid across
      // that reopen and report the new value.
      plotting.SignalBufferSize = 2000;
      Assert.True(Active.IsOpen);
      Assert.True(plotting.IsValid);
      Assert.Equal(2000, plotting.SignalBufferSize);
      // The static outlives this test; it is put back to the 1000000 that J45 expects.
      PlotManagerConstants.VALUESTORE_SIZE = 1000000;
    }

    [Fact]
    public void J15_ReferencedItemsAreTheActiveConfigurationsLayouts()
    {
      CreateActivateAndOpen("Cfg");
      AddLayout("L1", "Vehicle", "Chassis.v_x");

      // Layout names come with their .lay extension.
      Assert.Equal(new[] { "L1.lay" }, host.Facade.GetReferencedItems(ReferencedItemTypes.plotLayout).Cast<string>());
      // No trigger was added, so the start-trigger list is empty.
      Assert.Empty(host.Facade.GetReferencedItems(ReferencedItemTypes.startTrigger).Cast<string>());
      // The model's collectors are no project items.
      Assert.Empty(host.Facade.GetReferencedItems(ReferencedItemTypes.measurement).Cast<string>());
    }

    /// <summary>
    /// Plain input for an extra signal trigger: edge, threshold, collector name and signal path.
    /// </summary>
    private class SignalTrigger : IDSSignalTriggerInfoInput
    {
      public TriggerOperand Edge { get; set; }
      public double Value { get; set; }
      public string PlotCollector { get; set; }
      public string Signal { get; set; }
    }

    /// <summary>
    /// J48: another component records with configuration Rec (a layout plotting Chassis.v_x) until its extra stop
    /// trigger (the model's Driver rows say "stop" from 1.5 s on) and saves the capture with its user data.
    /// </summary>
    private IDSPlotting Record(List<string> events)
    {
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Rec", false));
      // Nothing activates Rec before this call, and AddLayout then reaches the measurements
      // through the manager, so PreparePlotting must leave Rec active and open (J49 finds it
      // active).
      IDSPlotting plotting = host.Facade.PreparePlotting("Rec.xml");
      AddLayout("L1", "Vehicle", "Chassis.v_x");
      // The extra stop trigger fires when Driver's Brake signal rises through 0.5.
      plotting.AdditionalStopTrigger.Add(new SignalTrigger { Edge = TriggerOperand.PositiveEdge, Value = 0.5, PlotCollector = "Driver", Signal = "Brake" });
      plotting.PlottingStopped += (sender, e) => events.Add("stopped");
      // Raised inside SaveResults: adds a 1x1 structure Tester with a Run field, which J46 reads
      // back, and logs the capture's file name.
      plotting.SavingResults += (sender, e) =>
      {
        var user = new MLStructure("Tester", new[] { 1, 1 });
        user["Run"] = new MLChar("Run", "one");
        e.AddUserData(user);
        events.Add("saving " + e.FileName);
      };

      Assert.True(plotting.StartPlotting());
      // Waits for the stopped event that the trigger's end of the acquisition raises.
      Assert.True(PlottingTests.WaitFor(() => events.Contains("stopped")));
      // Lets the acquisition's reader finish before the capture is saved.
      LetTheReaderEnd();
      // The capture is named Run1; J48 finds it as Run1.mat in the Measurements folder.
      Assert.True(plotting.SaveResults("Run1", false));
      return plotting;
    }

    [Fact]
    public void J48_PreparedPlottingRecordsUntilTheExtraStopTriggerAndSavesTheCapture()
    {
      var events = new List<string>();

      IDSPlotting plotting = Record(events);

      Assert.True(plotting.IsValid);
      Assert.Equal(new[] { "Chassis.v_x" }, plotting.Signals.Select(s => s.FullPath));
      // SavingResults follows PlottingStopped and reports the file name with its .mat extension.
      Assert.Equal(new[] { "stopped", "saving Run1.mat" }, events);
      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Measurements", "Run1.mat")));
      // A saved capture becomes a referenced measurement item, unlike the model's collectors
      // (J15).
      Assert.Contains("Run1.mat", host.Facade.GetReferencedItems(ReferencedItemTypes.measurement).Cast<string>());
      string export = Path.Combine(host.ProjectFolder, "Export.mat");
      Assert.True(plotting.ExportResults(export, false));
      Assert.True(File.Exists(export));
      // The plotting was already stopped by its trigger, so stopping again returns false.
      Assert.False(plotting.StopPlotting());
    }

    private class TimeTrigger : IDSTimeTriggerInfoInput
    {
      public double Value { get; set; }
    }

    [Fact]
    public void J48_ExtraTimeTriggersStartAndStopTheRealTimeRecording()
    {
      // The active model configuration is process-wide; the finally block restores the platform
      // and clears the SDF path so later tests run on the default platform.
      var model = ComponentsCollectionAdapter.Instance.GetInterface<MDLDParameterization>().ActiveModelConfiguration;
      // The project's real-time application is the active model.
      model.ActivePlatform = PlatformConstants.pcVEOS;
      // The SDF file is expected beside the model, with the same base name.
      model.SDFPathVEOS = Path.ChangeExtension(model.ModelPath, ".sdf");
      try
      {
        Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Rec", false));
        IDSPlotting plotting = host.Facade.PreparePlotting("Rec.xml");
        AddLayout("L1", "Vehicle", "Chassis.v_x");
        plotting.AdditionalStartTrigger.Add(new TimeTrigger { Value = 0.3 });
        // Per the assertion below, the stop value counts from the start: 0.2 s at 10 ms is 20
        // samples, and the range 20 to 22 allows for samples at either edge.
        plotting.AdditionalStopTrigger.Add(new TimeTrigger { Value = 0.2 });
        bool stopped = false;
        plotting.PlottingStopped += (sender, e) => stopped = true;

        Assert.True(plotting.StartPlotting());
        Assert.True(PlottingTests.WaitFor(() => stopped));
        LetTheReaderEnd();

        // The platform recorded 0.2 s at 10 ms once the start time had passed.
        IMeasurement vehicle = host.Configurations.MeasurementManager.SimulationMeasurements[0];
        // Samples are counted on the measurement's single time axis.
        Assert.InRange(vehicle.GetTimeAxisValueStore(vehicle.XAxisSignals.Single()).NumberOfMeasuredItems, 20, 22);
      }
      finally
      {
        model.ActivePlatform = PlatformConstants.pcSimulink;
        model.SDFPathVEOS = null;
      }
    }

    [Fact]
    public void J46_TheCaptureInfoHasTheRecordedSignalAndTheUserData()
    {
      // Record leaves Run1.mat in the Measurements folder.
      Record(new List<string>());

      IDSCaptureInfo capture = host.Facade.GetCaptureInfo(Path.Combine(host.ProjectFolder, "Measurements", "Run1.mat"));

      IDSCaptureSignal v_x = capture.Signals.Single();
      Assert.Equal("Chassis.v_x", v_x.Name);
      Assert.True(v_x.XValues.Length > 100);
      // A minimum length check; X and Y values must pair one to one.
      Assert.Equal(v_x.XValues.Length, v_x.YValues.Length);
      // User data comes back as the MAT structure that the SavingResults handler added.
      Assert.Equal("one", new string(((MLChar)capture.GetUserData("Tester")["Run"]).ExportChar()));
      // User data that another tool wrote with a plain value before the component's structure.
      string file = Path.Combine(host.ProjectFolder, "Measurements", "Run1.mat");
      // The capture file holds one top-level structure; its UserData field is rebuilt below with a
      // plain double placed before Tester.
      var main = (MLStructure)new torneTec.CSMatIO.Io.MatFileReader(file).Data.Single();
      var userData = new MLStructure("UserData", new[] { 1, 1 });
      userData["Count"] = new MLDouble("Count", new[] { 1.0 }, 1);
      userData["Tester"] = ((MLStructure)main["UserData"])["Tester"];
      main["UserData"] = userData;
      // Rewrites the file in place; the following read must still find Tester by name despite the
      // field before it.
      new torneTec.CSMatIO.Io.MatFileWriter(file, new List<MLArray> { main }, true);
      Assert.Equal("one", new string(((MLChar)host.Facade.GetCaptureInfo(file).GetUserData("Tester")["Run"]).ExportChar()));
      // A missing file and a file that is not a capture both give null rather than an exception.
      Assert.Null(host.Facade.GetCaptureInfo(Path.Combine(host.ProjectFolder, "Measurements", "None.mat")));
      Assert.Null(host.Facade.GetCaptureInfo(ConfigurationFile("Rec.xml")));
    }

    [Fact]
    public void J49_AnotherComponentSavesQueriesClosesAndUnlinksTheConfiguration()
    {
      Record(new List<string>());
      // The recording and its saved capture leave the configuration modified.
      Assert.True(host.Facade.IsModified());

      // Save, Close, then RemoveConfigurationLink: after Close the configuration is still active,
      // only closed.
      host.Facade.Save();
      Assert.False(host.Facade.IsModified());
      host.Facade.Close();
      Assert.False(Active.IsOpen);
      host.Facade.RemoveConfigurationLink();

      Assert.Null(Active);
      Assert.Null(Link("Rec.xml"));
      XElement file = XDocument.Load(ConfigurationFile("Rec.xml")).Root;
      // The saved file references both the capture and the layout.
      Assert.Equal("Run1.mat", file.Element("Measurements").Element("Measurement").Value);
      Assert.Equal("L1.lay", file.Element("Layouts").Element("Layout").Value);
    }

    [Fact]
    public void J45_TheConfigurationInfoHasItsLayoutsCapturesAndRecordingSettings()
    {
      Record(new List<string>());
      host.Facade.Save();

      IDSConfigurationInfo info = host.Facade.GetConfigurationInfo("Rec.xml");

      Assert.Equal("Rec.xml", info.ConfigurationName);
      // Layout names come without the .lay extension here, unlike GetReferencedItems.
      Assert.Equal("L1", info.Layouts.Single().FileName);
      Assert.Equal(new[] { "Chassis.v_x" }, info.Layouts.Single().Signals.Select(s => s.FullPath));
      Assert.Equal("Chassis.v_x", info.Captures.Single().Signals.Single().Name);
      // The buffer size of a new configuration, which tests that change the buffer reset the
      // static to.
      Assert.Equal(1000000, info.SignalBufferSize);
      // An unknown configuration gives null.
      Assert.Null(host.Facade.GetConfigurationInfo("Nope.xml"));
    }

    [Fact]
    public void J44_AvailableConfigurationsAreThePoolsConfigurations()
    {
      // Reset left the pool empty.
      Assert.Empty(host.Facade.AvailableConfigurations);
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "B", false));
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "A", false));

      // Sorted by name, although B was created first.
      Assert.Equal(new[] { "A.xml", "B.xml" }, host.Facade.AvailableConfigurations);
    }

    [Fact]
    public void J47_ASignalIsAvailableInItsCollectorOfTheActiveConfigurationsModel()
    {
      // No configuration is active yet, so no signal is available.
      Assert.False(host.Facade.IsSignalAvailable("Vehicle", "Chassis.v_x"));
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));
      Assert.True(host.Configurations.ActivateLayoutConfiguration("Cfg.xml", true));

      Assert.True(host.Facade.IsSignalAvailable("Vehicle", "Chassis.v_x"));
      Assert.False(host.Facade.IsSignalAvailable("Driver", "Chassis.v_x"));
      // The signal was found although the configuration's simulation-measurement list is still
      // empty.
      Assert.Empty(Active.MeasurementManager.SimulationMeasurements);
    }

    [Fact]
    public void J50_AutomationActivatesAConfigurationByName()
    {
      var automation = (BaseAutomationInterfaces.Interfaces.IPlotManagerAutomationServices)host.Facade;
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));

      // Only the base name counts: the folder and the .cfg extension are ignored, and Cfg.xml is
      // activated.
      automation.Activate(@"C:ny\Cfg.cfg");

      Assert.Equal("Cfg.xml", Active.Name);
      Assert.NotNull(Link("Cfg.xml"));
      // An unknown name throws a plain Exception; Assert.Throws requires that exact type.
      Assert.Throws<Exception>(() => automation.Activate("Missing"));
    }

    [Fact]
    public void J51_TheAutomationObjectStartsAndStopsThePlottingUntilTheConfigurationCloses()
    {
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));
      Assert.True(host.Configurations.ActivateLayoutConfiguration("Cfg.xml", true));
      var plotting = (IMAActivePlotting)host.Facade.AutomationWrapper;
      // In this test activation alone leaves the configuration open.
      Assert.True(Active.IsOpen);

      Assert.True(plotting.StartPlotting());
      Assert.Equal(DataAcquisitionState.Started, host.Configurations.MeasurementManager.DataAcquisitionManager.DataAcquisitionState);
      Assert.True(plotting.StopPlotting());
      // The state is checked only after the reader has been given time to end.
      LetTheReaderEnd();
      Assert.Equal(DataAcquisitionState.Stopped, host.Configurations.MeasurementManager.DataAcquisitionManager.DataAcquisitionState);

      host.Execute("PlotManager.Command.CloseConfiguration");
      // Closing the configuration invalidates the wrapper; starting then throws
      // InvalidOperationException instead of returning false.
      Assert.False(plotting.IsValid);
      Assert.Throws<InvalidOperationException>(() => plotting.StartPlotting());
    }
  }
}
