using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ProjectMigrationInterfacesLib;
using ProjectMigrationSupportLib;
using torneTec.Common.Configuration;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManagerMessages;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// J52, J53: a project's files and an imported file of version 4.5 are migrated to the current
  /// format; the migration stylesheets and schemas are installed in the output folder (the product root).
  /// </summary>
  public class MigrationTests : IDisposable
  {
    private class Environment : IEnvironmentAccessor
    {
      public string InstallationSetPath => ProductRoot;
      public string ProductRoot => Path.GetDirectoryName(typeof(MigrationManager).Assembly.Location);
      public IReadSettings ReadSettings => null;
      public string TempPath { get; } = NewFolder();
    }

    private static readonly VersionSteps History = new VersionSteps
    {
      new VersionStep("4.4", "4.5"), new VersionStep("4.5", "4.6"), new VersionStep("4.6", "5.3"), new VersionStep("5.3", "5.4"),
    };

    private readonly string project = NewFolder();
    private readonly IEnvironmentAccessor hostEnvironment = ServiceProviderAdapter.EnvironmentAccessor;
    private readonly string hostStoragePath = ProjectPoolAdapter.StoragePath;
    private readonly Dictionary<ExperimentContentType, string[]> hostPoolFolders = new Dictionary<ExperimentContentType, string[]>(ProjectPoolAdapter.PoolFolders);

    public MigrationTests()
    {
      MessageHandler.Interactive = false;
      ServiceProviderAdapter.EnvironmentAccessor = new Environment();
      if (ComponentsCollectionAdapter.Instance.GetInterface<IDsProductInfo>() == null)
      {
        ComponentsCollectionAdapter.Instance.Components.Add(new ProductInfo { ProductVersionHistory = History });
      }
      ProjectPoolAdapter.StoragePath = project;
      ProjectPoolAdapter.PoolFolders[ExperimentContentType.LayoutConfiguration] = new[] { "Layout Configurations" };
      ProjectPoolAdapter.PoolFolders[ExperimentContentType.Trigger] = new[] { Path.Combine("Triggers", "Start Triggers"), Path.Combine("Triggers", "Stop Triggers") };
    }

    public void Dispose()
    {
      ServiceProviderAdapter.EnvironmentAccessor = hostEnvironment;
      ProjectPoolAdapter.StoragePath = hostStoragePath;
      ProjectPoolAdapter.PoolFolders.Clear();
      foreach (var pair in hostPoolFolders)
      {
        ProjectPoolAdapter.PoolFolders.Add(pair.Key, pair.Value);
      }
    }

    private static string NewFolder()
    {
      return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PlotManagerTests", Guid.NewGuid().ToString("N"))).FullName;
    }

    private string CopyData(string dataName, string folder, string name)
    {
      string path = Path.Combine(project, folder, name);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.Copy(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Data", "Migration", dataName), path);
      return path;
    }

    [Fact]
    public void J52_MigrateAllTurnsA45ProjectIntoCurrentFilesAndLogsIt()
    {
      string configuration = CopyData("Configuration-4.5.xml", "Layout Configurations", "Config.xml");
      string trigger = CopyData("Trigger-4.5.xml", Path.Combine("Triggers", "Start Triggers"), "Start.xml");
      string log = Path.Combine(project, "migration.log");
      var support = new ProjectMigrationSupportImpl(new MigrationManager(new MessageManager()));
      var steps = new VersionSteps();
      steps.AddRange(History.Skip(1));

      Assert.True(support.GetStatusInfo(steps).MigrationRequired);
      foreach (IDsVersionStep step in steps)
      {
        Assert.True(support.MigrateAll(new MigrationSupportInfo { VersionStep = step, LogFilePath = log }));
      }

      XElement header = XDocument.Load(configuration).Root.Element("Header");
      Assert.Equal("2.0", header.Element("Version").Value);
      Assert.Equal("1000000", header.Parent.Element("DataRecording").Element("SignalBufferSize").Value);
      Assert.Equal("Speed.lay", header.Parent.Element("Layouts").Element("Layout").Value);
      XElement rule = XDocument.Load(trigger).Root;
      Assert.Equal("2.0", rule.Element("Header").Element("Version").Value);
      Assert.Equal(7, rule.Element("TriggerConditions").Element("Condition").Elements().Count());
      string[] lines = File.ReadAllLines(log);
      Assert.Equal(4, lines.Count(line => line == Properties.Resources.Project_Migration_Info));
      Assert.Contains(string.Format(Properties.Resources.Project_Migration_Success, project, "5.4"), lines);
    }

    [Fact]
    public void J52_AConfigurationThe45SchemaRejectsStopsTheRunBeforeTheTriggers()
    {
      string configuration = CopyData("Configuration-4.5.xml", "Layout Configurations", "Config.xml");
      File.WriteAllText(configuration, File.ReadAllText(configuration).Replace("<Layouts>", "<Layouts><Unknown/>"));
      string trigger = CopyData("Trigger-4.5.xml", Path.Combine("Triggers", "Start Triggers"), "Start.xml");
      string log = Path.Combine(project, "migration.log");
      var support = new ProjectMigrationSupportImpl(new MigrationManager(new MessageManager()));

      Assert.False(support.MigrateAll(new MigrationSupportInfo { VersionStep = History[1], LogFilePath = log }));

      Assert.Contains(string.Format(Properties.Resources.Project_Migration_Fail, "Config", "4.6"), File.ReadAllText(log));
      Assert.Equal(File.ReadAllText(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Data", "Migration", "Trigger-4.5.xml")), File.ReadAllText(trigger));
    }

    [Fact]
    public void J53_ImportingA45ConfigurationMigratesIt()
    {
      string source = CopyData("Configuration-4.5.xml", "outside", "Old.xml");
      var messages = new MessageManager();
      var adapter = new MDLDProjectManagerAdapter(messages, new MigrationManager(messages));
      adapter.SetSerializationHelper = new Serialization.SerializationHelper(adapter, new ProfileAdapter());

      adapter.ImportFile(source, DataFileType.AllFiles, null);

      Assert.Contains(MessageHandler.Lines, line => line.Contains(new Messages.MIGRATION_FILE_MIGRATION_SUCCEEDED("Old.xml").Text));
      Assert.Equal("1.0", XDocument.Load(source).Root.Element("Header").Element("Version").Value);
    }
  }
}
