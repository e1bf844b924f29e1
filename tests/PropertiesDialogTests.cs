using System;
using System.Linq;
using System.Reflection;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Configuration;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManagerInterfaces;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// The view model of the configuration dialog (its view, LayoutConfigurationPropertiesDialog, is WPF and is not
  /// shown under Mono), made as LayoutConfigurationManager.CreateNewLayoutConfiguration (J7) and
  /// LayoutConfiguration.ShowPropertiesDialog (J13) make it; OK runs the command that the view's OK button binds.
  /// </summary>
  [Collection("Host")]
  public class PropertiesDialogTests
  {
    private readonly HostFixture host;

    public PropertiesDialogTests(HostFixture host)
    {
      this.host = host;
    }

    internal static object Field(object owner, string name)
    {
      return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Makes the dialog's view model from the owner's helper, adapter and messages.</summary>
    private static VMLayoutConfigurationPropertiesDialog Dialog(object owner, string messages, PropertiesDialogUsageType usage)
    {
      return new VMLayoutConfigurationPropertiesDialog((ISerializationHelper)Field(owner, "serializationHelper"),
        (IMDLDProjectManagerAdapter)Field(owner, "projectManagerAdapter"), (IMessageWrapperExt)Field(owner, messages), usage);
    }

    /// <summary>Presses OK; true if the dialog closed (as the view then closes with DialogResult true).</summary>
    private static bool Ok(VMLayoutConfigurationPropertiesDialog dialog)
    {
      bool closed = false;
      dialog.Close += (sender, e) => closed = true;
      dialog.OkCommand.Execute(null);
      return closed;
    }

    /// <summary>The rest of J7 after OK up to the file: the configuration is made and saved in the pool.</summary>
    private static ILayoutConfiguration Create(LayoutConfigurationManager configurations, VMLayoutConfigurationPropertiesDialog dialog)
    {
      ILayoutConfiguration configuration = configurations.CreateLayoutConfigurationInstance(dialog.Name + ".xml");
      configuration.Downsampling = dialog.Downsampling;
      Assert.True(configuration.Save(configurations.CreateLayoutConfigurationSerializerInstance()));
      return configuration;
    }

    [Fact]
    public void J7_TheNewConfigurationsNameIsCheckedAgainstThePool()
    {
      host.Reset();
      var configurations = (LayoutConfigurationManager)host.Configurations;
      var dialog = Dialog(configurations, "messageManager", PropertiesDialogUsageType.CreateNew);
      Assert.True(dialog.IsNameEditable);

      dialog.Name = " Cfg";
      Assert.False(Ok(dialog));
      dialog.Name = "Cfg";
      Assert.True(Ok(dialog));
      Create(configurations, dialog);

      // The same name again: the user is asked; No keeps the dialog open, Yes confirms it.
      var again = Dialog(configurations, "messageManager", PropertiesDialogUsageType.CreateNew);
      again.Name = "Cfg";
      MessageHandler.Answers.Enqueue(DialogResultCode.No);
      Assert.False(Ok(again));
      Assert.Contains("'Cfg.xml' already exists", MessageHandler.Lines.Last());
      MessageHandler.Answers.Enqueue(DialogResultCode.Yes);
      Assert.True(Ok(again));
      host.Reset();
    }

    [Fact]
    public void J13_PropertiesKeepTheLimitsAndEstimateTheMemory()
    {
      host.Reset();
      var configurations = (LayoutConfigurationManager)host.Configurations;
      var created = Dialog(configurations, "messageManager", PropertiesDialogUsageType.CreateNew);
      created.Name = "Cfg";
      created.Downsampling = 2;
      ILayoutConfiguration configuration = Create(configurations, created);

      var dialog = Dialog(configuration, "messageWrapper", PropertiesDialogUsageType.ShowProperties);
      dialog.Name = configuration.Name;
      dialog.Downsampling = configuration.Downsampling;
      dialog.SignalBufferSize = configuration.SignalBufferSize;
      dialog.SamplingRate = 0.01;
      Assert.Equal("Cfg", dialog.Name);
      Assert.False(dialog.IsNameEditable);
      dialog.SignalBufferSize = 5000;
      Assert.Equal("100 s", dialog.DisplayMaximumRecordDuration);

      dialog.Downsampling = 0;
      dialog.Downsampling = int.MaxValue + 1L;
      dialog.SignalBufferSize = 999;
      Assert.Equal(2, dialog.Downsampling);
      Assert.Equal(5000, dialog.SignalBufferSize);

      // 8 bytes per value: 4 signals of 1 Mi values take 32 MiB; a million such signals take more than the RAM.
      dialog.SignalBufferSize = 1024 * 1024;
      dialog.ConnectedSignals = 4;
      Assert.Equal("~32 MB", dialog.DisplayMemoryConsumption);
      Assert.False(dialog.IsMemoryConsumptionWarningVisible);
      dialog.ConnectedSignals = 1000000;
      Assert.Equal("~8000000 MB", dialog.DisplayMemoryConsumption);
      Assert.True(dialog.IsMemoryConsumptionWarningVisible);

      dialog.ResetDownsamplingToDefaultCommand.Execute(null);
      dialog.ResetSignalBufferSizeToDefaultCommand.Execute(null);
      Assert.Equal(1, dialog.Downsampling);
      Assert.Equal(1000000, dialog.SignalBufferSize);
      // The configuration's own file is not a clash: its properties are confirmed without a question.
      int lines = MessageHandler.Lines.Count;
      Assert.True(Ok(dialog));
      Assert.Equal(lines, MessageHandler.Lines.Count);
      host.Reset();
    }
  }
}
