/*
 * Tests the component's project integration through the shared host fixture. Each test resets the
 * host and creates or activates a layout configuration. It then drives commands, navigator items,
 * drops, pool file import or the report, and checks the pool files under the project folder and
 * the navigator nodes. Pool maps backslash-separated relative names onto the project folder with
 * the platform's separator. Activate queues the file dialog's answer before running the Activate
 * command. Every test starts and ends with Reset, because all tests in the "Host" collection share
 * one fixture instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common;
using torneTec.Common.DataTypes;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ValueStoreKernelLib3;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// J5, J39-J43: the component's files in the project's pool folders and its items in the experiment's navigator,
  /// driven by the host (the project manager stand-in) through the loaded component.
  /// </summary>
  [Collection("Host")]
  public class ProjectTests
  {
    /// <summary>
    /// A minimal enabled start trigger rule with no conditions. The tests write it to pool files
    /// and then compare file contents against it character for character, so changing it changes
    /// what the overwrite checks in J42 expect.
    /// </summary>
    private const string StartRule = "<?xml version=\"1.0\" encoding=\"utf-8\"?><TriggerRule><Header><TriggerType>StartTrigger</TriggerType>" +
      "<Version>2.0</Version><TriggerState>TriggerEnabled</TriggerState><CreationDate /><ModifiedDate /><Comment /><Author /></Header>" +
      "<TriggerConditions /></TriggerRule>";

    /// <summary>
    /// The collection fixture is injected by xUnit and kept across tests, which is why every test
    /// begins and ends with Reset.
    /// </summary>
    private readonly HostFixture host;

    public ProjectTests(HostFixture host)
    {
      this.host = host;
    }

    private IDSProjectExperimentSupport Component => host.Facade;

    /// <summary>
    /// Single throws unless exactly one drag-drop support is registered with the project, so a
    /// second registration would fail every drop test.
    /// </summary>
    private IDSNavigatorItemDragDropSupport DragDrop => (IDSNavigatorItemDragDropSupport)host.Project.DragDropSupports.Values.Single();

    /// <summary>
    /// For example, "Layouts\\L1.lay" becomes ProjectFolder/Layouts/L1.lay on a platform whose
    /// separator is '/'.
    /// </summary>
    private string Pool(string relativeFileName) => Path.Combine(host.ProjectFolder, relativeFileName.Replace('\\', Path.DirectorySeparatorChar));

    /// <summary>A configuration made through the data API (J14) and activated from the pool (J8), opened when asked.</summary>
    private void Activate(string name, bool open = true)
    {
      // Writes the configuration file into the pool through the data API. Activate can then find
      // it under the name plus ".xml", for example "Cfg" becomes "Cfg.xml".
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, name, false));
      // The answer is queued before the command runs, because the Activate command's file dialog
      // is answered from this queue.
      DSCRestrictedFileDialogWrapper.Answers.Enqueue(name + ".xml");
      host.Execute("PlotManager.Command.Activate");
      // J39 passes false so that it can open the configuration through the configuration item's
      // own default command.
      if (open)
      {
        host.Execute("PlotManager.Command.OpenActive");
        Assert.True(host.Configurations.ActiveLayoutConfiguration.IsOpen);
      }
    }

    /// <summary>
    /// Cast to the concrete manager because AddNewLayout and RemoveLayoutReference are called on it
    /// directly.
    /// </summary>
    private LayoutManager Layouts => (LayoutManager)host.Configurations.LayoutManager;

    /// <summary>
    /// Writes a MAT capture with no signals and no value stores into the Measurements pool folder
    /// and returns its full path. The caller includes the extension in the name, as in "Run1.mat".
    /// </summary>
    private string NewCapture(string name)
    {
      var empty = new List<ISignal>();
      var stores = new List<ValueStoreClass>();
      Assert.True(new MATFileSerializer().Serialize(empty, empty, stores, stores, name, Pool("Measurements"), System.DateTime.Now, System.DateTime.Now, null, null, new PlotManagerMessages.MessageManager()));
      // Rebuilds the same path that the serializer was given as folder and name, so callers can
      // move or drop that exact file.
      return Pool("Measurements\\" + name);
    }

    [Fact]
    public void J5_TheExperimentSavesClosesAndRestoresItsConfiguration()
    {
      host.Reset();
      Activate("Cfg");
      host.Configurations.ActiveLayoutConfiguration.Author = "J5";

      // Saving the experiment writes the configuration's edited author into its pool file, which
      // the next assertion reads back.
      host.Project.SaveExperiment();
      Assert.Contains("<Author>J5</Author>", File.ReadAllText(Pool("Layout Configurations\\Cfg.xml")));

      host.Project.CloseExperiment();
      // The closed experiment's configuration is let go: the next experiment activates the one it links.
      Assert.Null(host.Configurations.ActiveLayoutConfiguration);
      // Finding the Stop_Triggers node after reopening shows that the configuration's subtree was
      // rebuilt from the experiment's saved link.
      host.Project.OpenExperiment();
      Assert.NotNull(host.Project.Find("Simulation Results/Cfg.xml/Stop_Triggers"));

      // The reference removed but the experiment not saved: opening it again activates its configuration anew.
      host.Configurations.RemoveConfigurationReference();
      host.Project.CloseExperiment();
      host.Project.OpenExperiment();
      Assert.Equal("J5", host.Configurations.ActiveLayoutConfiguration?.Author);
      Assert.NotNull(host.Project.Find("Simulation Results/Cfg.xml/Stop_Triggers"));
      host.Reset();
    }

    [Fact]
    public void J39_EachItemOffersItsCommandsAndRunsThem()
    {
      host.Reset();
      // Equal compares the sequence, so the root offers exactly New and then Activate, in that
      // order, while nothing is active.
      Assert.Equal(new[] { "PlotManager.Command.New", "PlotManager.Command.Activate" }, host.Commands("Simulation Results", out _));
      // The component's root is no Measurements or Layouts folder: inserted with nothing active, it stays accessible.
      Assert.Equal(DSConstants.NIF_ACCESSIBLE, host.Project.Find("Simulation Results").Flags & DSConstants.NIF_ACCESSIBLE);
      Activate("Cfg", open: false);

      // The configuration item offers six commands; its default is OpenActive, which is run next
      // through the component just as the navigator would run it.
      Assert.Equal(6, host.Commands("Simulation Results/Cfg.xml", out string defaultId).Count);
      Assert.Equal("PlotManager.Command.OpenActive", defaultId);
      Component.Command(host.Project.Find("Simulation Results/Cfg.xml"), defaultId);
      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsOpen);

      // Each child node of the configuration offers its own add or new command; these checks need
      // only that command to be present, not the whole list.
      Assert.Contains("PlotManager.Command.AddReference", host.Commands("Simulation Results/Cfg.xml/Layouts", out _));
      Assert.Contains("PlotManager.Command.AddCaptureFromPool", host.Commands("Simulation Results/Cfg.xml/Measurements", out _));
      Assert.Contains("PlotManager.Command.NewStartTrigger", host.Commands("Simulation Results/Cfg.xml/Start_Triggers", out _));
      Assert.Contains("PlotManager.Command.AddStopTriggerFromPool", host.Commands("Simulation Results/Cfg.xml/Stop_Triggers", out _));
      Assert.True(Layouts.AddNewLayout(LayoutType.Layout1x1, "L1", true));
      // The layout item appears only after AddNewLayout, and its default command shows the layout.
      Assert.Contains("PlotManager.Command.ShowLayoutGrid", host.Commands("Simulation Results/Cfg.xml/Layouts/L1.lay", out defaultId));
      Assert.Equal("PlotManager.Command.ShowLayout", defaultId);
      host.Reset();
    }

    [Fact]
    public void J40_AFileIsDeletedOnlyWhileTheExperimentDoesNotReferenceIt()
    {
      host.Reset();
      Activate("Cfg");
      string file = Pool("Triggers\\Start Triggers\\Start1.xml");
      File.WriteAllText(file, StartRule);
      // Activating the rule creates the reference that makes the following delete refuse.
      Assert.True(host.Configurations.TriggerManager.ActivateTrigger("Start1.xml", TriggerType.Start));
      NavigatorItem rule = host.Project.PoolItem("Triggers\\Start Triggers\\Start1.xml");

      // A referenced file is kept: RemoveItem returns rFALSE, the file stays on disk, and the last
      // message line carries the file-is-referenced text.
      Assert.Equal((int)DsEReturnCodes.rFALSE, Component.RemoveItem(rule));
      Assert.True(File.Exists(file));
      Assert.Contains(new Messages.IDS_FILE_ISREFERENCED("Start1.xml").Text, MessageHandler.Lines.Last());

      // Once the reference is removed, its navigator child is gone and the same RemoveItem call
      // deletes the file.
      host.Configurations.TriggerManager.RemoveTriggerReference("Start1.xml", TriggerType.Start);
      Assert.Null(host.Project.Find("Simulation Results/Cfg.xml/Start_Triggers/Start1.xml"));
      Assert.Equal((int)DsEReturnCodes.rTRUE, Component.RemoveItem(rule));
      Assert.False(File.Exists(file));
      host.Reset();
    }

    [Fact]
    public void J41_PoolFilesDroppedOnTheirNodesAreLinkedThere()
    {
      host.Reset();
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg", false));
      NavigatorItem configuration = host.Project.PoolItem("Layout Configurations\\Cfg.xml");
      NavigatorItem root = host.Project.Find("Simulation Results");
      // A pool configuration dropped on the root node becomes the active configuration.
      Assert.Equal((int)DsEReturnCodes.rTRUE, DragDrop.CanDropItem(configuration, root));
      DragDrop.ItemDropped(configuration, root, 0);
      Assert.Equal("Cfg.xml", host.Configurations.ActiveLayoutConfiguration?.Name);
      host.Execute("PlotManager.Command.OpenActive");

      Assert.True(Layouts.AddNewLayout(LayoutType.Layout1x1, "L1", true));
      // The layout's file stays in the pool after its reference is removed, so dropping it below
      // relinks it.
      Assert.True(Layouts.RemoveLayoutReference("L1.lay"));
      NewCapture("Run1.mat");
      // CreateDirectory does nothing when the folder already exists, so the rule can be written
      // either way.
      Directory.CreateDirectory(Pool("Triggers\\Start Triggers"));
      File.WriteAllText(Pool("Triggers\\Start Triggers\\Start1.xml"), StartRule);
      // Each pair is a pool-relative source file and the name of the configuration node that
      // accepts it.
      foreach (var drop in new[] { ("Layouts\\L1.lay", "Layouts"), ("Measurements\\Run1.mat", "Measurements"), ("Triggers\\Start Triggers\\Start1.xml", "Start_Triggers") })
      {
        NavigatorItem source = host.Project.PoolItem(drop.Item1);
        NavigatorItem target = host.Project.Find("Simulation Results/Cfg.xml/" + drop.Item2);
        // None of these files may be dropped on the root; each is accepted only on its own node,
        // where a child of the same name then appears.
        Assert.Equal((int)DsEReturnCodes.rFALSE, DragDrop.CanDropItem(source, root));
        Assert.Equal((int)DsEReturnCodes.rTRUE, DragDrop.CanDropItem(source, target));
        DragDrop.ItemDropped(source, target, 0);
        Assert.NotNull(target.Child(source.Name));
      }
      // Dropping the start rule also makes it the active start trigger rule.
      Assert.Equal("Start1.xml", host.Configurations.TriggerManager.ActiveStartTriggerRule?.Name);
      host.Reset();
    }

    [Fact]
    public void J42_ImportedFilesLandInTheirPoolFoldersAndAreOverwrittenOnlyWhenAsked()
    {
      host.Reset();
      Activate("Cfg");
      Assert.True(Layouts.AddNewLayout(LayoutType.Layout1x1, "L1", true));
      // A unique temporary folder outside the project holds the files to import.
      string outside = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PlotManagerImport-" + System.Guid.NewGuid().ToString("N"))).FullName;
      File.Copy(Pool("Layout Configurations\\Cfg.xml"), Path.Combine(outside, "Cfg.xml"));
      File.Copy(Pool("Layouts\\L1.lay"), Path.Combine(outside, "L1.lay"));
      // The capture is moved rather than copied, so its import has to create
      // Measurements/Run1.mat.
      File.Move(NewCapture("Run1.mat"), Path.Combine(outside, "Run1.mat"));
      File.WriteAllText(Path.Combine(outside, "Start1.xml"), StartRule);
      host.Reset();

      // StartSupport and EndSupport bracket a batch of AddFile calls. The two .xml files land in
      // different pool folders, so the destination does not follow from the extension alone.
      host.Facade.StartSupport();
      foreach (string file in Directory.GetFiles(outside))
      {
        Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(file, DataFileType.AllFiles));
      }
      host.Facade.EndSupport();
      Assert.True(File.Exists(Pool("Layout Configurations\\Cfg.xml")));
      Assert.True(File.Exists(Pool("Layouts\\L1.lay")));
      Assert.True(File.Exists(Pool("Measurements\\Run1.mat")));
      Assert.True(File.Exists(Pool("Triggers\\Start Triggers\\Start1.xml")));

      // An existing file is overwritten only when the user (or the host) says so.
      string rule = Pool("Triggers\\Start Triggers\\Start1.xml");
      File.WriteAllText(rule, "old");
      // A No answer to the overwrite question makes AddFile fail and leaves the existing content
      // untouched.
      MessageHandler.Answers.Enqueue(DialogResultCode.No);
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportFailed, host.Facade.AddFile(Path.Combine(outside, "Start1.xml"), DataFileType.AllFiles));
      Assert.Equal("old", File.ReadAllText(rule));
      // Yes_To_All replaces the file; EndSupport then closes the batch before the next case
      // starts.
      MessageHandler.Answers.Enqueue(DialogResultCode.Yes_To_All);
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(Path.Combine(outside, "Start1.xml"), DataFileType.AllFiles));
      Assert.Equal(StartRule, File.ReadAllText(rule));
      host.Facade.EndSupport();
      // Yes overwrites that file only: the next existing file is asked again (No keeps it).
      string layout = Pool("Layouts\\L1.lay");
      File.WriteAllText(rule, "old");
      File.WriteAllText(layout, "old");
      // The answers are used in queue order: Yes for Start1.xml, then No for L1.lay.
      MessageHandler.Answers.Enqueue(DialogResultCode.Yes);
      MessageHandler.Answers.Enqueue(DialogResultCode.No);
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(Path.Combine(outside, "Start1.xml"), DataFileType.AllFiles));
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportFailed, host.Facade.AddFile(Path.Combine(outside, "L1.lay"), DataFileType.AllFiles));
      Assert.Equal((StartRule, "old"), (File.ReadAllText(rule), File.ReadAllText(layout)));
      host.Facade.EndSupport();
      File.WriteAllText(rule, "old");
      // With the extra true argument and no answer queued, the existing file is still replaced.
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(Path.Combine(outside, "Start1.xml"), DataFileType.AllFiles, true));
      Assert.Equal(StartRule, File.ReadAllText(rule));
      host.Facade.EndSupport();
      // The temporary folder is deleted recursively with everything left in it.
      Directory.Delete(outside, true);
      host.Reset();
    }

    [Fact]
    public void J43_TheReportDescribesTheActiveConfiguration()
    {
      host.Reset();
      Activate("Cfg");
      host.Configurations.ActiveLayoutConfiguration.Author = "Ann";
      Assert.True(Layouts.AddNewLayout(LayoutType.Layout1x1, "L1", true));

      // A single report provider is offered, named after the component, and its settings editor
      // returns an empty string.
      host.Facade.GetReportContentProviders(out IStrings names, out IStrings settings);
      Assert.Equal(new[] { Properties.Resources.ComponentName }, names.Cast<string>());
      Assert.Equal(string.Empty, host.Facade.EditReportSettings(names[0]));
      var report = new ReportCollector();
      host.Facade.CreateReport(names[0], report);
      // The report lines come in this exact order: component name, configuration name, author, an
      // empty line, then each layout's name.
      Assert.Equal(new[] { Properties.Resources.ComponentName, "Cfg.xml", "Ann", string.Empty, "L1.lay" }, report.Lines);
      // The component accepts a .mat file name and refuses a .txt one; no other arguments are
      // needed.
      Assert.Equal((int)DsEReturnCodes.rTRUE, host.Facade.CanHandleFile("Run1.mat", null));
      Assert.Equal((int)DsEReturnCodes.rFALSE, host.Facade.CanHandleFile("Run1.txt", null));
      host.Reset();
    }
  }
}
