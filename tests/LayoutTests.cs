/*
 * Exercises layouts inside an open configuration through the frame's bound commands, the
 * navigator's context-menu commands and drag-drop support, and the layouter's document manager.
 * The constructor resets the shared host, writes a minimal C1.xml into the pool, activates it with
 * a queued file-dialog answer and opens it, so every test starts with one open configuration and
 * no layouts. Layouts are created by a menu command whose description dialog is filled from the UI
 * thread's idle loop through WhenShown. Plotters are reached as instruments of the layouter's
 * documents and matched to the layout's own instruments by unique id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common;
using torneTec.Common.DataTypes;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Instruments;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Visualization.Instruments.Plotter;
using torneTec.Visualization.Instruments.XYPlotter;
using torneTec.Visualization.Layouter;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// Layouts of the loaded component (J16-J24): the configuration C1.xml of the pool is active and open (J8, J9), the
  /// user works through the frame's menu, the navigator and the layouter's documents.
  /// </summary>
  [Collection("Host")]
  public sealed class LayoutTests : IDisposable
  {
    /// <summary>
    /// The smallest configuration the tests need: empty header values, downsampling 1, buffer size
    /// 10000, and no measurements, layouts or trigger rules.
    /// </summary>
    private const string Configuration = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LayoutConfiguration><Header><Version>2.0</Version>"
      + "<CreationDate /><ModifiedDate /><Author /><Comment /></Header><DataRecording><Downsampling>1</Downsampling>"
      + "<SignalBufferSize>10000</SignalBufferSize></DataRecording><Measurements /><Layouts /><TriggerRules><StartTriggerRules />"
      + "<StopTriggerRules /></TriggerRules></LayoutConfiguration>";

    private readonly HostFixture host;
    public LayoutTests(HostFixture host)
    {
      this.host = host;
      host.Reset();
      // Reset deletes every folder but Models, so the pool folder is recreated before the file is
      // written.
      Directory.CreateDirectory(Path.Combine(host.ProjectFolder, "Layout Configurations"));
      File.WriteAllText(Path.Combine(host.ProjectFolder, "Layout Configurations", "C1.xml"), Configuration);
      // Answer for the file dialog that the Activate command shows; it must be queued before the
      // command.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("C1.xml");
      host.Execute("PlotManager.Command.Activate");
      host.Execute("PlotManager.Command.OpenActive");
      // Every test relies on an open configuration, so a failure here stops the test before any
      // layout work.
      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsOpen);
    }

    private ILayoutManager Layouts => host.Configurations.LayoutManager;
    /// <summary>
    /// The layouter's document manager is a static service shared by all tests.
    /// </summary>
    private static LayoutDocumentManager Documents => ServiceProviderAdapter.XDeskLayouter.DocumentManager;

    public void Dispose()
    {
      host.Reset();
      // Reset must close every document the test opened; a leftover document fails this test
      // rather than the next.
      Assert.Empty(Documents.Documents);
    }

    [Fact]
    public void J16_Add2x2LayoutFromTheMenuCreatesTheFileTheLinkAndADocumentWithFourTimePlotters()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");

      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Layouts", "L1.lay")));
      // The new file is offered by the project as a visualization resource under its relative
      // path.
      Assert.Contains("Layouts\\L1.lay", host.Project.GetAvailableObjects("PlotManager", 0, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.VisualizationResource, 1, null).Cast<string>());
      Assert.Equal("Layouts\\L1.lay", host.Project.Find("C1.xml/Layouts/L1.lay").LinkedFile);
      LayoutDocument document = Documents.Documents.Single();
      Assert.Same(document, Documents.ActiveDocument);
      Assert.Equal("L1", document.Title);
      List<PlotterInstrument> plotters = Plotters(document);
      // A 2x2 layout gives four time plotters on two distinct left and two distinct top positions.
      Assert.Equal(4, plotters.OfType<TimePlotterInstrument>().Count());
      Assert.Equal(2, plotters.Select(p => p.Left).Distinct().Count());
      Assert.Equal(2, plotters.Select(p => p.Top).Distinct().Count());
      Assert.True(Layouts.FindLayout("L1.lay").IsOpen);
      // Adding a layout marks the configuration dirty.
      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsDirty);
      Assert.Contains("Information: Created new Layout 'L1.lay'.", MessageHandler.Lines);
    }

    [Theory]
    [InlineData("Add1x1Layout", 1, 1, 1)]
    [InlineData("Add1x2Layout", 2, 2, 1)]
    [InlineData("Add2x1Layout", 2, 1, 2)]
    public void J16_TheLayoutsNodeAddsLayoutsOfItsKinds(string command, int plotters, int columns, int rows)
    {
      NavigatorItem layoutsNode = host.Project.Find("C1.xml/Layouts");
      // Registered before the command so it runs inside the dialog's modal loop.
      host.WhenShown<DescriptionDialog>(dialog => Name(dialog, "L1"));
      host.NavigatorCommand(layoutsNode, "PlotManager.Command.ContextMenu." + command);

      // A failure inside the dialog handler is only stored, not thrown, so it is checked here.
      Assert.Null(host.DialogFailure);
      List<PlotterInstrument> created = Plotters(Documents.Documents.Single());
      // For example Add1x2Layout gives two plotters side by side: two left positions and one top
      // position.
      Assert.Equal(plotters, created.OfType<TimePlotterInstrument>().Count());
      Assert.Equal(columns, created.Select(p => p.Left).Distinct().Count());
      Assert.Equal(rows, created.Select(p => p.Top).Distinct().Count());
      Assert.NotNull(layoutsNode.Child("L1.lay"));
    }

    [Fact]
    public void J17_ALayoutOfThePoolIsReferencedAndOpenedFromTheMenuAndByADrop()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      // Removing the reference keeps L1.lay in the pool, so AddReference can pick it again.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.RemoveLayout");

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("L1.lay");
      host.Execute("PlotManager.Command.AddReference");

      Assert.NotNull(host.Project.Find("C1.xml/Layouts/L1.lay"));
      Assert.True(Layouts.FindLayout("L1.lay").IsOpen);
      Assert.Equal(4, Plotters(Documents.Documents.Single()).Count);

      // The user drags the layout of the pool onto the Layouts node.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.RemoveLayout");
      // The project holds exactly one drag-drop support.
      var dragDrop = (IDSNavigatorItemDragDropSupport)host.Project.DragDropSupports.Values.Single();
      // The dragged pool item is built by hand, with the layout item type and the component's
      // name.
      var poolItem = new NavigatorItem("L1.lay", (int)MdldProjectItemType.mdiLAY, "PlotManager", null);
      NavigatorItem layoutsNode = host.Project.Find("C1.xml/Layouts");
      // The Layouts node must accept the item before the drop is made.
      Assert.Equal((int)DsEReturnCodes.rTRUE, dragDrop.CanDropItem(poolItem, layoutsNode));
      dragDrop.ItemDropped(poolItem, layoutsNode, 0);

      Assert.NotNull(layoutsNode.Child("L1.lay"));
      Assert.True(Layouts.FindLayout("L1.lay").IsOpen);
      // Only the reopened layout's document exists.
      Assert.Single(Documents.Documents);
    }

    [Fact]
    public void J18_ALayoutIsClosedAndOpenedFromTheNavigatorWithItsConnections()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      Drop(0, "Chassis.v_x");
      // Saved so the dropped connection is in the file when the layout is reopened.
      Layouts.FindLayout("L1.lay").Save();

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");

      Assert.Empty(Documents.Documents);
      Assert.False(Layouts.FindLayout("L1.lay").IsOpen);
      Assert.NotNull(host.Project.Find("C1.xml/Layouts/L1.lay"));

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.OpenLayout");

      var layout = (Layout)Layouts.FindLayout("L1.lay");
      Assert.True(layout.IsOpen);
      Assert.Equal(4, layout.Instruments.OfType<TimePlotter>().Count());
      // The signal dropped on plotter 0 is restored from the file.
      Assert.Equal(new[] { "Chassis.v_x" }, layout.Instruments[0].ConnectedSignals.Select(s => s.FullPath));

      // The menu carries no item: its Close closes the active layout, and the commands that need an item are off.
      host.Commands("C1.xml/Layouts/L1.lay", out string defaultId);
      Assert.False(host.IsEnabled("PlotManager.Command.RemoveLayout"));
      host.Execute("PlotManager.Command.CloseLayout");
      Assert.False(layout.IsOpen);
    }

    [Fact]
    public void J4_TeardownUninitializesAClosedLayout()
    {
      AddLayout("PlotManager.Command.Add1x1Layout", "L1");
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");

      // The layout was closed first, so this covers teardown of a layout that has no document.
      Layouts.Uninitialize();

      Assert.Empty(Layouts.LayoutDocuments);
    }

    [Fact]
    public void J19_ADocumentThatTheLayouterOpensIsAttachedToItsLayoutOrClosed()
    {
      AddLayout("PlotManager.Command.Add1x2Layout", "L1");
      var layout = (Layout)Layouts.FindLayout("L1.lay");
      Drop(0, "Chassis.v_x");
      layout.Save();
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");

      // The user opens the layout's file in the layouter itself.
      Documents.LoadDocument(layout.FullPath);

      Assert.True(layout.IsOpen);
      Assert.Equal(layout.UniqueID, Documents.Documents.Single().UniqueID);
      Assert.Equal(2, layout.Instruments.OfType<TimePlotter>().Count());

      // A file that no layout of the configuration names is not kept open.
      string copy = Path.Combine(host.ProjectFolder, "Layouts", "Other.lay");
      File.Copy(layout.FullPath, copy);
      // Other.lay is a copy of L1.lay's file under a name that the configuration does not
      // reference.
      Documents.LoadDocument(copy);
      // Only L1's document remains.
      Assert.Single(Documents.Documents);

      // The refused document's signal is released: once the layout closes, the measurement records nothing.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");
      // Vehicle has no signals left, so the refused copy's connection to Chassis.v_x was released
      // too.
      Assert.Empty(((Measurement)host.Configurations.MeasurementManager.SimulationMeasurements.Single(m => m.Name == "Vehicle")).YAxisSignals);
    }

    [Fact]
    public void J20_TheNavigatorShowsALayoutAndShowsOrHidesItsGrid()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      AddLayout("PlotManager.Command.Add1x1Layout", "L2");
      // Documents are in order of creation: the first is L1's, and adding L2 made L2's document
      // active.
      LayoutDocument first = Documents.Documents[0];

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.ShowLayout");
      // ShowLayout brings L1's document back to the front.
      Assert.Same(first, Documents.ActiveDocument);

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.ShowLayoutGrid");
      Assert.All(Plotters(first).Cast<TimePlotterInstrument>(), p => Assert.True(p.ActivePlot.Grid.Enabled));
      // Switching the grid counts as a change to the document.
      Assert.True(first.Dirty);

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.HideLayoutGrid");
      Assert.All(Plotters(first).Cast<TimePlotterInstrument>(), p => Assert.False(p.ActivePlot.Grid.Enabled));
    }

    [Fact]
    public void J21_SaveWritesTheLayoutAndSaveAsMovesItToANewNameThatTheLinkFollows()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.ShowLayoutGrid");

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.SaveLayout");

      LayoutDocument document = Documents.Documents.Single();
      Assert.False(document.Dirty);
      // A separate document manager reads the saved file without touching the layouter's
      // documents.
      var saved = new LayoutDocumentManager();
      saved.LoadDocument(Path.Combine(host.ProjectFolder, "Layouts", "L1.lay"));
      Assert.All(Plotters(saved.Documents.Single()).Cast<TimePlotterInstrument>(), p => Assert.True(p.ActivePlot.Grid.Enabled));

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("L2.lay");
      // Save As moves the layout to L2.lay: L1.lay stays on disk, but the link, the layout list
      // and the document's title all name L2 only.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.SaveLayoutAs");

      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Layouts", "L2.lay")));
      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Layouts", "L1.lay")));
      NavigatorItem layoutsNode = host.Project.Find("C1.xml/Layouts");
      Assert.Equal(new[] { "L2.lay" }, layoutsNode.Children.Select(c => c.Name));
      Assert.Equal(new[] { "L2.lay" }, Layouts.LayoutDocuments.Select(l => l.FileName));
      Assert.True(Layouts.LayoutDocuments[0].IsOpen);
      Assert.Equal("L2", Documents.Documents.Single().Title);
    }

    [Fact]
    public void J22_RemovingTheReferenceClosesTheLayoutAndRemovesItsLinkButNotItsFile()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");

      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.RemoveLayout");

      Assert.Empty(Documents.Documents);
      Assert.Empty(Layouts.LayoutDocuments);
      Assert.Empty(host.Project.Find("C1.xml/Layouts").Children);
      Assert.True(File.Exists(Path.Combine(host.ProjectFolder, "Layouts", "L1.lay")));
      Assert.Contains("Information: Reference to the Layout 'L1.lay' removed.", MessageHandler.Lines);
    }

    [Fact]
    public void J23_ASignalDroppedOnAPlotterIsRecordedUntilItsConnectionIsRemoved()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      var layout = (Layout)Layouts.FindLayout("L1.lay");
      var vehicle = (Measurement)host.Configurations.MeasurementManager.SimulationMeasurements.Single(m => m.Name == "Vehicle");

      // Plotter index 2 in document order matches layout.Instruments[2].
      Drop(2, "Chassis.a_x");

      Assert.Equal(new[] { "Chassis.a_x" }, layout.Instruments[2].ConnectedSignals.Select(s => s.FullPath));
      Assert.Equal(new[] { "Chassis.a_x" }, vehicle.YAxisSignals.Select(s => s.FullPath));

      // The context-menu item is matched by its displayed text.
      Click(Plotters(Documents.Documents.Single())[2], "Remove signals");

      Assert.Empty(layout.ConnectedSignals);
      // Removing the plotter's connection also removes the signal from the measurement, so it is
      // no longer recorded.
      Assert.Empty(vehicle.YAxisSignals);
    }

    [Fact]
    public void J24_ThePlotterContextMenuSwitchesBetweenTimeAndXYPlotter()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      var layout = (Layout)Layouts.FindLayout("L1.lay");
      // Kept to show that the replacing plotter takes the same place.
      Rectangle position = Plotter(layout, 1).Bounds;

      Click(Plotter(layout, 1), "Change to XY plotter");

      // Both the layout's instrument and the document's plotter are replaced.
      Assert.IsType<XYPlotter>(layout.Instruments[1]);
      Assert.IsType<XYPlotterInstrument>(Plotter(layout, 1));
      Assert.Equal(position, Plotter(layout, 1).Bounds);

      Click(Plotter(layout, 1), "Change to time plotter");
      // After switching back, all four instruments are time plotters again.
      Assert.Equal(4, layout.Instruments.OfType<TimePlotter>().Count());
    }

    [Fact]
    public void WhileTheAcquisitionRunsADroppedSignalIsRecordedAndTheLayoutNeitherClosesNorSwitchesAPlotter()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      var layout = (Layout)Layouts.FindLayout("L1.lay");
      Drop(0, "Chassis.v_x");
      ISignal signal = layout.Instruments[0].ConnectedSignals.Single();
      // The measurement is looked up by the id that the connected signal carries.
      var vehicle = (Measurement)host.Configurations.MeasurementManager.GetMeasurementByID(signal.MeasurementID);
      host.Execute("PlotManager.Command.StartPlotting");
      try
      {
        // Waits until samples arrive, so the acquisition is known to run before the refused
        // commands are tried.
        Assert.True(PlottingTests.WaitFor(() => vehicle.GetValueStore(signal).NumberOfMeasuredItems > 0));
        // Close, remove and the plotter switch are all refused while the acquisition runs; the
        // asserts below check that nothing changed and that the warning was logged.
        host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");
        host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.RemoveLayout");
        Click(Plotter(layout, 1), "Change to XY plotter");

        Assert.True(layout.IsOpen);
        Assert.Same(layout, Layouts.FindLayout("L1.lay"));
        Assert.Single(Documents.Documents);
        Assert.Equal(4, layout.Instruments.OfType<TimePlotter>().Count());
        Assert.Contains("Warning: The layout 'L1.lay' cannot be closed while data acquisition is running. -> OK", MessageHandler.Lines);
      }
      finally
      {
        // Stopped in finally so a failed assert does not leave the acquisition running for the
        // next test.
        host.Execute("PlotManager.Command.StopPlotting");
      }
      // Once the acquisition has stopped, the same close succeeds.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.CloseLayout");
      Assert.False(layout.IsOpen);
    }

    [Fact]
    public void SaveAsRefusesANameThatThePoolHolds()
    {
      AddLayout("PlotManager.Command.Add2x2Layout", "L1");
      AddLayout("PlotManager.Command.Add1x1Layout", "L2");
      long size = new FileInfo(Path.Combine(host.ProjectFolder, "Layouts", "L2.lay")).Length;

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("L2.lay");
      // L2.lay is already in the pool, so Save As is refused with an error; the unchanged file
      // length shows L2.lay was not overwritten.
      host.NavigatorCommand("C1.xml/Layouts/L1.lay", "PlotManager.Command.SaveLayoutAs");

      Assert.Equal(new[] { "L1.lay", "L2.lay" }, Layouts.LayoutDocuments.Select(l => l.FileName));
      Assert.Equal(size, new FileInfo(Path.Combine(host.ProjectFolder, "Layouts", "L2.lay")).Length);
      Assert.Contains("Error: The layout could not be saved: a layout with this name already exists in the pool. -> OK", MessageHandler.Lines);
    }

    /// <summary>Adds a layout by a menu command, naming it in the description dialog.</summary>
    private void AddLayout(string command, string name)
    {
      // WhenShown acts only once the dialog is visible, so it is registered before the command.
      host.WhenShown<DescriptionDialog>(dialog => Name(dialog, name));
      host.Execute(command);
      Assert.Null(host.DialogFailure);
    }

    private static void Name(DescriptionDialog dialog, string name)
    {
      // Controls are found by name at any nesting depth.
      dialog.Controls.Find("txtName", true).Single().Text = name;
      ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
    }

    /// <summary>Drops a signal of the Vehicle measurement on a plotter of the active document, as the Signal Selector's drag does.</summary>
    private void Drop(int plotter, string signalPath)
    {
      Guid vehicle = host.Configurations.MeasurementManager.SimulationMeasurements.Single(m => m.Name == "Vehicle").MeasurementID;
      var signals = new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(vehicle, signalPath) };
      // The drop goes to the active document, which is the most recently added or shown layout.
      Plotters((LayoutDocument)Documents.ActiveDocument)[plotter].DropData(new DataObject(ClipboardDataFormats.VariableDescription, signals));
    }

    /// <summary>The plotters of a document, in the order of its group.</summary>
    private static List<PlotterInstrument> Plotters(LayoutDocument document)
    {
      // Group 0 of the top-level instruments holds the plotters in grid order.
      return document.InstrumentContainer.ToplevelInstruments.GetItem(0).Childs.Cast<PlotterInstrument>().ToList();
    }

    /// <summary>The plotter of the layout's document that the layout's instrument at the index wraps.</summary>
    private static PlotterInstrument Plotter(Layout layout, int index)
    {
      // A layout's instruments and its document's plotters share unique ids; J24 finds the
      // replacing plotter this way.
      return Plotters((LayoutDocument)Documents.ActiveDocument).Single(p => p.UniqueID == layout.Instruments[index].UniqueID);
    }

    private static void Click(PlotterInstrument plotter, string item)
    {
      // Single: the item text must appear exactly once in the plotter's menu.
      plotter.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
    }
  }
}
