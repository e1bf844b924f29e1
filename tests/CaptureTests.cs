/*
 * Tests for saving recorded runs as MAT captures, adding them from the pool or by drop, closing,
 * reopening and removing them, and the dialog that compares a capture's conditions with the
 * experiment's. The constructor resets the host, creates the "Captures" measurement file, and
 * activates and opens Captures.xml. Record connects Vehicle's Chassis.a_x, plots until at least 50
 * samples arrive, and keeps the time axis, the values and the connected signal in fields. Later
 * assertions compare against those fields, and Dispose disconnects the signal. Dialog answers must
 * be queued before the command that shows the dialog runs: Answer for forms,
 * DSCRestrictedFileDialogWrapper.Answers for file names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using torneTec.Common;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableAccessLib;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ValueStoreKernelLib3;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// Captures (MAT files) of the active configuration "Captures.xml", opened in the host with the project's model; a
  /// plotting run records Vehicle's Chassis.a_x (2 sin(t) in the MATLAB stand-in's simulation).
  /// </summary>
  [Collection("Host")]
  public class CaptureTests : IDisposable
  {
    /// <summary>
    /// Navigator path of the configuration's measurements folder; each capture appears beneath it
    /// under its file name, e.g. Captures + "/Run1.mat".
    /// </summary>
    private const string Captures = "Simulation Results/Captures.xml/Measurements";
    private readonly HostFixture host;
    /// <summary>
    /// Set by Record from the connected signal after plotting stops; captures are compared against
    /// these, so Record must run before those assertions.
    /// </summary>
    private double[] times, values;
    private IMeasurement vehicle;
    /// <summary>
    /// Set by Record and removed from vehicle in Dispose; it stays null when a test never records,
    /// and Dispose then skips the removal.
    /// </summary>
    private ISignal connected;

    public CaptureTests(HostFixture host)
    {
      this.host = host;
      // Reset before creating the file so that each test starts from the same host state; each
      // Assert stops the test at the first step that fails.
      host.Reset();
      Assert.True(host.Facade.CreateFile(ExperimentContentType.Measurement, "Captures", false));
      Assert.True(host.Configurations.ActivateLayoutConfiguration("Captures.xml", true));
      Assert.True(host.Configurations.OpenConfiguration());
    }

    public void Dispose()
    {
      // The plotter's connection is deleted, so the configuration closes.
      if (connected != null)
      {
        vehicle.RemoveMeasurementSignal(connected);
      }
      host.Reset();
    }

    private IMeasurementManager Measurements => host.Configurations.MeasurementManager;

    /// <summary>
    /// Returns null when no capture has the name, which J37 relies on; throws if two share it.
    /// </summary>
    private IMeasurement Capture(string name) => Measurements.MeasurementDocuments.SingleOrDefault(m => m.Name == name);

    /// <summary>
    /// Captures are written to the project's Measurements folder, which matches the linked path
    /// "Measurements\Run1.mat" checked in J34.
    /// </summary>
    private string CaptureFile(string name) => Path.Combine(host.ProjectFolder, "Measurements", name);

    [Fact]
    public void J34_TheChosenRecordedSignalsAreSavedAsACaptureOfTheConfiguration()
    {
      Record();

      // The user checks the Vehicle collector (with its signal) and names the capture in the file dialog.
      Answer<ChooseSignalDialog>(dialog =>
      {
        // Single throws unless the dialog has exactly one tree and that tree exactly one top node;
        // clicking the node's first column checks it.
        var tree = dialog.Controls.OfType<DsCTreeList>().Single();
        TreeListNode vehicle = tree.Nodes.Cast<TreeListNode>().Single();
        tree.PerformCellClick(vehicle, tree.Columns[0]);
        Button(dialog, "OK").PerformClick();
      });
      // Queued before the command runs, because the file dialog takes its answer from this queue
      // once it opens.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Run1.mat");
      host.Execute("PlotManager.Command.SaveCapture");

      Assert.Equal(@"Measurements\Run1.mat", host.Project.Find(Captures + "/Run1.mat").LinkedFile);
      Assert.True(Capture("Run1.mat").IsOpen);
      // The MAT file must hold exactly one top variable, a structure whose fields come in the
      // order Info, X, Y, Description.
      MLStructure run = (MLStructure)new MatFileReader(CaptureFile("Run1.mat")).Data.Single();
      Assert.Equal(new[] { "Info", "X", "Y", "Description" }, run._keys);
      MLStructure x = (MLStructure)run["X"], y = (MLStructure)run["Y"];
      // X holds the time axis and Y the signal; GetArray()[0] is the first row.
      Assert.Equal(times, ((MLDouble)x["Data", 0]).GetArray()[0]);
      Assert.Equal("Chassis.a_x", new string(((MLChar)y["Name", 0]).ExportChar()));
      Assert.Equal(values, ((MLDouble)y["Data", 0]).GetArray()[0]);
      // XIndex 1 ties Y to the first X entry, following MATLAB's 1-based indexing.
      Assert.Equal(1, ((MLInt32)y["XIndex", 0]).GetArray()[0][0]);
    }

    [Fact]
    public void J34_ACaptureOfTwoCollectorsKeepsEachTimeAxisAndEachSignalFollowsItsOwn()
    {
      // Driver's Brake is recorded every 20 ms beside Vehicle's Chassis.a_x (10 ms).
      IMeasurement driver = Measurements.SimulationMeasurements.Single(m => m.Name == "Driver");
      IVaVariableInfo variable = DsCVariableAccessManager.Instance.ResolveVariable(driver.MeasurementID, "Brake");
      ValueStoreClass brake = DsCVariableAccessManager.Instance.ConnectVariable(variable);
      ISignal brakeSignal = DsCVariableAccessManager.Instance.GetSignal(variable);
      try
      {
        Record();
        // Taken right after Record, while Brake's recorded samples are still in place.
        double[] brakeTimes = PlottingTests.Values(brake.TimeAxis);
        // Saves directly, without dialogs; passing both signals makes the capture hold two
        // collectors.
        Measurements.SaveRecordedMeasurement("Run2", false, new List<ISignal> { connected, brakeSignal });

        IMeasurement capture = Capture("Run2.mat");
        ISignal a_x = capture.SignalCollection.Signals.Single(s => s.FullPath == "Run2.mat.Chassis.a_x");
        ISignal saved = capture.SignalCollection.Signals.Single(s => s.FullPath == "Run2.mat.Brake");
        // Each saved signal keeps its own time axis: a_x matches Vehicle's times and Brake matches
        // its own, so the two axes are not merged.
        Assert.Equal(times, PlottingTests.Values(capture.GetTimeAxisValueStore(a_x.TimeAxisSignal)));
        Assert.Equal(brakeTimes, PlottingTests.Values(capture.GetTimeAxisValueStore(saved.TimeAxisSignal)));
        Assert.Equal(PlottingTests.Values(brake), PlottingTests.Values(capture.GetValueStore(saved)));

        // Brake's four samples in the order a ring buffer hands them out (the oldest one third): each signal follows
        // the order of its own time axis.
        var brakeTimeAxis = (ValueStoreClass)brake.TimeAxis;
        // Each store is configured again and refilled with four samples stored out of order, 0.3
        // and 0.4 before 0.1 and 0.2.
        brakeTimeAxis.Configure(0, 1, 0);
        brakeTimeAxis.Append8ByteArray(4, new[] { 0.3, 0.4, 0.1, 0.2 }, 0);
        brake.Configure(0, 1, 0);
        brake.Append8ByteArray(4, new[] { 3.0, 4.0, 1.0, 2.0 }, 0);
        Measurements.SaveRecordedMeasurement("Run3", false, new List<ISignal> { connected, brakeSignal });
        capture = Capture("Run3.mat");
        saved = capture.SignalCollection.Signals.Single(s => s.FullPath == "Run3.mat.Brake");
        // a_x is untouched because only Brake's stores were refilled.
        Assert.Equal(values, PlottingTests.Values(capture.GetValueStore(capture.SignalCollection.Signals.Single(s => s.FullPath == "Run3.mat.Chassis.a_x"))));
        // The saved axis comes out ascending, and the values move with it: the value 3.0 stays at
        // 0.3, which gives 1.0 to 4.0.
        Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4 }, PlottingTests.Values(capture.GetTimeAxisValueStore(saved.TimeAxisSignal)));
        Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, PlottingTests.Values(capture.GetValueStore(saved)));
      }
      finally
      {
        // In finally so the Brake connection goes even when an assertion fails; Dispose removes
        // only connected.
        driver.RemoveMeasurementSignal(brakeSignal);
      }
    }

    [Fact]
    public void AFileNameThatIsNoMatlabNameIsRefusedAndReported()
    {
      Record();
      // OK is pressed without checking anything; the test is about the file name, not the chosen
      // signals.
      Answer<ChooseSignalDialog>(dialog => Button(dialog, "OK").PerformClick());
      // A MATLAB name must start with a letter and may not contain spaces, so this one breaks both
      // rules.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("1st run.mat");
      // The count is kept so that only messages logged by this command are searched.
      int shown = MessageHandler.Lines.Count;

      host.Execute("PlotManager.Command.SaveCapture");

      Assert.False(File.Exists(CaptureFile("1st run.mat")));
      Assert.Contains(MessageHandler.Lines.Skip(shown), l => l.Contains("1st run.mat"));
      Assert.Contains(MessageHandler.Lines.Skip(shown), l => l.Contains("NotSupportedException"));
    }

    [Fact]
    public void J35_ACaptureIsAddedFromThePoolAndByDrop()
    {
      SaveCapture("Run1");
      // A forced removal drops the navigator item, and the null Find proves it; the file stays in
      // the pool for the re-add below.
      Assert.True(Measurements.RemoveRecordedMeasurementReference("Run1.mat", CloseOptions.Forced));
      Assert.Null(host.Project.Find(Captures + "/Run1.mat"));

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Run1.mat");
      host.Execute("PlotManager.Command.AddCaptureFromPool");

      Assert.NotNull(host.Project.Find(Captures + "/Run1.mat"));
      AssertRecorded(Capture("Run1.mat"));

      Assert.True(Measurements.RemoveRecordedMeasurementReference("Run1.mat", CloseOptions.Forced));
      // Built as a pool item of recorded-measurement type under the root node; CanDropItem must
      // return rTRUE for the Captures folder before ItemDropped is called.
      var poolItem = new NavigatorItem("Run1.mat", (int)MdldProjectItemType.mdiRECMEASUREMENT, ProjectManager.RootNodeName, null);
      var navigator = (IDSNavigatorItemDragDropSupport)host.Project.DragDropSupports.Values.Single();
      Assert.Equal((int)DsEReturnCodes.rTRUE, navigator.CanDropItem(poolItem, host.Project.Find(Captures)));
      navigator.ItemDropped(poolItem, host.Project.Find(Captures), 0);

      Assert.NotNull(host.Project.Find(Captures + "/Run1.mat"));
      AssertRecorded(Capture("Run1.mat"));
    }

    [Fact]
    public void J36_ACaptureIsClosedAndOpenedFromItsNavigatorItem()
    {
      SaveCapture("Run1");
      NavigatorItem item = host.Project.Find(Captures + "/Run1.mat");

      host.NavigatorCommand(item, "PlotManager.Command.CloseMeasurement");
      Assert.False(Capture("Run1.mat").IsOpen);
      // Closing unloads the signals while the capture stays listed.
      Assert.Empty(Capture("Run1.mat").SignalCollection.Signals);

      host.NavigatorCommand(item, "PlotManager.Command.OpenMeasurement");
      AssertRecorded(Capture("Run1.mat"));
    }

    [Fact]
    public void J37_RemovingACaptureReferenceKeepsItsFileInThePool()
    {
      SaveCapture("Run1");

      host.NavigatorCommand(host.Project.Find(Captures + "/Run1.mat"), "PlotManager.Command.RemoveMeasurement");

      Assert.Null(host.Project.Find(Captures + "/Run1.mat"));
      Assert.Null(Capture("Run1.mat"));
      // Removing the reference marks the layout configuration dirty, but the file remains.
      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsDirty);
      Assert.True(File.Exists(CaptureFile("Run1.mat")));
    }

    [Fact]
    public void J38_TheConditionsDialogComparesTheCaptureWithTheExperimentAndReactivatesItsContents()
    {
      var contents = new[] { ExperimentContentType.SCEnterRoadEnv, ExperimentContentType.SCEnterTrafficEnv, ExperimentContentType.SCEnterParameterSet };
      // Pool creates the files empty; index 0 of each is the state at recording time, index 1 the
      // later state.
      string[][] pool = { Pool("Roads", "Hill.rd", "Track.rd"), Pool("Scenarios", "City.xml", "Highway.xml"), Pool("Parameter Sets", "Heavy.xml", "Light.xml") };
      for (int i = 0; i < 3; i++)
      {
        // ActiveContents receives the full paths that Pool returns.
        host.Project.ActiveContents[contents[i]] = pool[i][0];
      }
      SaveCapture("Run1");
      // The experiment has moved on since the recording.
      for (int i = 0; i < 3; i++)
      {
        host.Project.ActiveContents[contents[i]] = pool[i][1];
      }

      string[] recorded = null, active = null;
      bool[] marked = null;
      Answer<MeasExpConfDialog>(dialog =>
      {
        Func<string, Control> control = name => dialog.Controls.Find(name, true).Single();
        // Five recorded text boxes are read; the active side is the model text box plus three
        // combo boxes.
        recorded = new[] { "Version", "SimulationModel", "Road", "TrafficScenario", "ParameterSet" }.Select(n => control("textBoxMeas" + n).Text).ToArray();
        active = new[] { control("textBoxExpSimulationModel").Text }.Concat(new[] { "Roads", "Scenarios", "ParameterSets" }.Select(n => (string)((ComboBox)control("comboBox" + n)).SelectedItem)).ToArray();
        // A control counts as marked when its ForeColor is not WindowText; only the model and the
        // road are checked.
        Func<bool[]> differing = () => new[] { "textBoxExpSimulationModel", "comboBoxRoads" }.Select(n => control(n).ForeColor != SystemColors.WindowText).ToArray();
        marked = differing();
        // The user copies the recorded conditions over and activates road, scenario and parameter set.
        ((Button)control("buttonTransferConfiguration")).PerformClick();
        // Two flags from before the transfer and two from after give four entries.
        marked = marked.Concat(differing()).ToArray();
        foreach (string content in new[] { "Road", "Scenario", "ParameterSet" })
        {
          ((Button)control("buttonActivate" + content)).PerformClick();
        }
        ((Button)control("buttonClose")).PerformClick();
      });
      host.NavigatorCommand(host.Project.Find(Captures + "/Run1.mat"), "PlotManager.Command.ShowMeasurementConfiguration");

      // Although ActiveContents held full paths, the recorded fields show bare file names.
      Assert.Equal(new[] { "5.3", "VehicleModel", "Hill.rd", "City.xml", "Heavy.xml" }, recorded);
      Assert.Equal(new[] { "VehicleModel", "Track.rd", "Highway.xml", "Light.xml" }, active);
      // The differing road is marked until the transfer; the agreeing model never is.
      Assert.Equal(new[] { false, true, false, false }, marked);
      // Activating the recorded conditions restores index 0 of each pool.
      Assert.Equal(pool.Select(p => p[0]), contents.Select(c => host.Project.ActiveContents[c]));
    }

    /// <summary>Puts the files into the project's pool folder; returns their paths.</summary>
    private string[] Pool(string folder, params string[] files)
    {
      Directory.CreateDirectory(Path.Combine(host.ProjectFolder, folder));
      string[] paths = files.Select(f => Path.Combine(host.ProjectFolder, folder, f)).ToArray();
      foreach (string path in paths)
      {
        // The files are written empty.
        File.WriteAllText(path, string.Empty);
      }
      return paths;
    }

    private void Record()
    {
      // Single throws unless exactly one simulation measurement is named Vehicle.
      vehicle = Measurements.SimulationMeasurements.Single(m => m.Name == "Vehicle");
      // Connected as a plotter connects a dropped signal.
      IVaVariableInfo variable = DsCVariableAccessManager.Instance.ResolveVariable(vehicle.MeasurementID, "Chassis.a_x");
      ValueStoreClass a_x = DsCVariableAccessManager.Instance.ConnectVariable(variable);
      connected = DsCVariableAccessManager.Instance.GetSignal(variable);
      host.Execute("PlotManager.Command.StartPlotting");
      // Polls until at least 50 samples are measured; a false result fails the test.
      Assert.True(PlottingTests.WaitFor(() => a_x.NumberOfMeasuredItems >= 50));
      host.Execute("PlotManager.Command.StopPlotting");
      // Read after plotting stops so that the arrays match what a later save writes.
      times = PlottingTests.Values(a_x.TimeAxis);
      values = PlottingTests.Values(a_x);
    }

    /// <summary>Records and saves a capture without dialogs, as IDSPlotting.SaveResults does.</summary>
    private void SaveCapture(string name)
    {
      Record();
      // Saves the Y-axis signals of every simulation measurement; here that is only the connected
      // a_x, as AssertRecorded's Single demands.
      Measurements.SaveRecordedMeasurement(name, false, Measurements.SimulationMeasurements.SelectMany(m => m.YAxisSignals).ToList());
    }

    /// <summary>The capture is open and holds the recorded signal on its time axis.</summary>
    private void AssertRecorded(IMeasurement capture)
    {
      Assert.True(capture.IsOpen);
      // Single requires the capture to hold exactly one signal.
      ISignal a_x = capture.SignalCollection.Signals.Single();
      Assert.Equal("Run1.mat.Chassis.a_x", a_x.FullPath);
      Assert.Equal(values, PlottingTests.Values(capture.GetValueStore(a_x)));
      Assert.Equal(times, PlottingTests.Values(capture.GetTimeAxisValueStore(a_x.TimeAxisSignal)));
    }

    private static Button Button(Form form, string text)
    {
      // Matches the button by its caption; Single throws unless exactly one button has that text.
      return form.Controls.OfType<Button>().Single(b => b.Text == text);
    }

    /// <summary>Has the next dialog of the given type answered as a user would, once it is shown.</summary>
    private static void Answer<T>(Action<T> user) where T : Form
    {
      // A WinForms timer ticks on the UI thread, so it keeps firing inside a modal dialog's
      // message loop and polls every 50 ms.
      var timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
        if (dialog != null && dialog.Visible)
        {
          // Disposed before the user action so that the handler answers only one dialog, even if
          // that dialog stays open.
          timer.Dispose();
          user(dialog);
        }
      };
      timer.Start();
    }
  }
}
