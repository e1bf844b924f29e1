/*
 * Drives the component's migration of version 4.5 files against a shared host fixture, and each
 * test resets the host at its start and end. Test files are copied from the assembly's
 * Data/Migration folder into the fixture's project folder, or into a folder outside it for
 * imports. The step-by-step test calls the facade in the host framework's order: status check,
 * BeginMigration, then BeginMigrationStep, GetStepInfo, MigrateAll and EndMigrationStep for each
 * step, and finally EndMigration. Results are checked by schema validation, log line counts,
 * queued dialog answers and the opened configuration's values.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using ProjectMigrationInterfacesLib;
using ProjectMigrationSupportLib;
using torneTec.Common;
using torneTec.Common.DataTypes;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// J52, J53: a project's files and imported files of version 4.5 are migrated to the current format through the
  /// loaded component; the migration stylesheets and schemas are installed under the product root (the output folder).
  /// </summary>
  [Collection("Host")]
  public class MigrationTests
  {
    /// <summary>
    /// Folder of the test assembly, the root for the test data under Data/Migration.
    /// </summary>
    private static readonly string Output = Path.GetDirectoryName(typeof(MigrationTests).Assembly.Location);
    private readonly HostFixture host;

    /// <summary>
    /// xUnit injects the one fixture shared by all tests of the "Host" collection, so these tests
    /// never run in parallel with the others.
    /// </summary>
    public MigrationTests(HostFixture host)
    {
      this.host = host;
    }

    /// <summary>The steps from a 4.5 project to the current version.</summary>
    private static VersionSteps From45
    {
      get
      {
        var steps = new VersionSteps();
        // Keeps the first step whose source version is 4.5 and every step after it, in the
        // history's order; if no step starts at 4.5 the list is empty.
        steps.AddRange(Host.VersionHistory.SkipWhile(step => step.SourceVersion.VersionString != "4.5"));
        return steps;
      }
    }

    /// <summary>Copies a test file of version 4.5 into a folder of the project.</summary>
    private string Old(string dataName, string folder, string name)
    {
      // CreateDirectory does nothing if the folder exists; it returns the folder so the target
      // path can be built in one expression.
      string path = Path.Combine(Directory.CreateDirectory(Path.Combine(host.ProjectFolder, folder)).FullName, name);
      // Copy without overwrite throws if the target already exists, so each test resets the host
      // before copying.
      File.Copy(Path.Combine(Output, "Data", "Migration", dataName), path);
      return path;
    }

    /// <summary>Checks the file against the current schema of src/Schemas.</summary>

    [Fact]
    public void J52_A45ProjectIsMigratedStepByStepAndItsConfigurationOpens()
    {
      host.Reset();
      string configuration = Old("Configuration-4.5.xml", "Layout Configurations", "Old.xml");
      string start = Old("StartTrigger-4.5.xml", Path.Combine("Triggers", "Start Triggers"), "Start.xml");
      string stop = Old("StopTrigger-4.5.xml", Path.Combine("Triggers", "Stop Triggers"), "Stop.xml");
      string log = Path.Combine(Directory.CreateDirectory(Path.Combine(host.ProjectFolder, "Migration")).FullName, "Migration.log");
      VersionSteps steps = From45;

      // As the host's migration framework runs it.
      Assert.True(host.Facade.GetStatusInfo(steps).MigrationRequired);
      // Each step gets its own MigrationSupportInfo, but all steps share one log file, so the
      // counts below cover the whole run.
      host.Facade.BeginMigration(steps);
      foreach (IDsVersionStep step in steps)
      {
        host.Facade.BeginMigrationStep(step);
        Assert.NotNull(host.Facade.GetStepInfo(step));
        Assert.True(host.Facade.MigrateAll(new MigrationSupportInfo { VersionStep = step, LogFilePath = log }));
        host.Facade.EndMigrationStep();
      }
      host.Facade.EndMigration();

      // Checked against the current schemas, not the 4.5 ones, which shows every step was applied.
      HostFixture.Validate(configuration, "LayoutConfiguration.xsd");
      HostFixture.Validate(start, "Trigger.xsd");
      HostFixture.Validate(stop, "Trigger.xsd");
      string[] lines = File.ReadAllLines(log);
      // The configuration once (4.5), each rule three times (4.5, 4.6, 5.3); each step ends with the project's success line.
      Assert.Equal(7, lines.Count(line => line == Properties.Resources.Project_Migration_Info));
      Assert.Equal(3, lines.Count(line => line == string.Format(Properties.Resources.Project_Migration_Success, host.ProjectFolder)));

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Old.xml");
      host.Execute("PlotManager.Command.Activate");
      host.Execute("PlotManager.Command.OpenActive");
      ILayoutConfiguration active = host.Configurations.ActiveLayoutConfiguration;
      Assert.True(active.IsOpen);
      // Tuples compare every field at once; these values come unchanged from the 4.5 file.
      Assert.Equal(("tester", 1000000L), (active.Author, active.SignalBufferSize));
      ITriggerCondition startCondition = host.Configurations.TriggerManager.ActiveStartTriggerRule.TriggerConditions.Single();
      ITriggerCondition stopCondition = host.Configurations.TriggerManager.ActiveStopTriggerRule.TriggerConditions.Single();
      Assert.Equal((ConditionType.Signal, "Chassis.v_x", 10.0), (startCondition.ConditionType, startCondition.TriggerSignal.FullPath, startCondition.SignalValue));
      Assert.Equal((ConditionType.TimeLimit, 5.0), (stopCondition.ConditionType, stopCondition.TimeLimit));
      host.Reset();
    }

    [Fact]
    public void J52_AConfigurationThe45SchemaRejectsStopsTheRunBeforeTheTriggers()
    {
      host.Reset();
      string configuration = Old("Configuration-4.5.xml", "Layout Configurations", "Old.xml");
      // An element the 4.5 schema does not allow, so the first step rejects the configuration.
      File.WriteAllText(configuration, File.ReadAllText(configuration).Replace("<Layouts />", "<Layouts><Unknown/></Layouts>"));
      string start = Old("StartTrigger-4.5.xml", Path.Combine("Triggers", "Start Triggers"), "Start.xml");
      string log = Path.Combine(Directory.CreateDirectory(Path.Combine(host.ProjectFolder, "Migration")).FullName, "Migration.log");

      // Only the first step (4.5 to 4.6) runs; MigrateAll reports the failure as false rather than
      // throwing.
      Assert.False(host.Facade.MigrateAll(new MigrationSupportInfo { VersionStep = From45[0], LogFilePath = log }));

      // The message gets the file name without its extension and the step's target version.
      Assert.Contains(string.Format(Properties.Resources.Project_Migration_Fail, "Old", "4.6"), File.ReadAllText(log));
      // The start trigger is still byte-identical to its source data, so the run stopped before
      // reaching the triggers.
      Assert.Equal(File.ReadAllText(Path.Combine(Output, "Data", "Migration", "StartTrigger-4.5.xml")), File.ReadAllText(start));
      host.Reset();
    }

    [Fact]
    public void J53_OldFilesImportedAreMigratedFirstWhenTheUserAgrees()
    {
      host.Reset();
      string configuration = Old("Configuration-4.5.xml", "Outside", "Old.xml");
      string rule = Old("StopTrigger-4.5.xml", "Outside", "Stop.xml");
      string start = Old("StartTrigger-4.5.xml", "Outside", "Start.xml");
      // Where the imported configuration is expected to land inside the project.
      string pooled = Path.Combine(host.ProjectFolder, "Layout Configurations", "Old.xml");

      host.Facade.StartSupport();
      // No to the migration question makes AddFile fail and leaves nothing copied into the
      // project.
      MessageHandler.Answers.Enqueue(DialogResultCode.No);
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportFailed, host.Facade.AddFile(configuration, DataFileType.AllFiles));
      Assert.False(File.Exists(pooled));
      // Yes: this file; the next is asked again. Yes to all: that file and, without asking again (the No stays
      // unused), the rest of the import.
      MessageHandler.Answers.Enqueue(DialogResultCode.Yes);
      MessageHandler.Answers.Enqueue(DialogResultCode.Yes_To_All);
      MessageHandler.Answers.Enqueue(DialogResultCode.No);
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(configuration, DataFileType.AllFiles));
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(rule, DataFileType.AllFiles));
      Assert.Equal(ProjectDataSupportResult.ProjectDataSupportOk, host.Facade.AddFile(start, DataFileType.AllFiles));
      // Assert.Single returns the queue's only element, proving just the first three answers were
      // used.
      Assert.Equal(DialogResultCode.No, Assert.Single(MessageHandler.Answers));
      host.Facade.EndSupport();

      HostFixture.Validate(pooled, "LayoutConfiguration.xsd");
      HostFixture.Validate(Path.Combine(host.ProjectFolder, "Triggers", "Stop Triggers", "Stop.xml"), "Trigger.xsd");
      Assert.Contains(MessageHandler.Lines, line => line.Contains(new Messages.MIGRATION_FILE_MIGRATION_SUCCEEDED("Stop.xml").Text));
      // The original outside the project keeps its old header version; only the imported copy is
      // migrated.
      Assert.Equal("1.0", XDocument.Load(configuration).Root.Element("Header").Element("Version").Value);
      host.Reset();
    }
  }
}
