using System;
using System.IO;
using System.Linq;
using torneTec.Common;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  [Collection("Host")]
  public class ConfigurationTests
  {
    private readonly HostFixture host;

    public ConfigurationTests(HostFixture host)
    {
      this.host = host;
    }

    [Fact]
    public void Explore()
    {
      host.Reset();
      MessageHandler.Lines.Clear();
      Assert.True(host.Facade.CreateFile(ExperimentContentType.LayoutConfiguration, "Cfg1", false));
      foreach (var f in Directory.GetFiles(host.ProjectFolder, "*", SearchOption.AllDirectories)) Console.WriteLine("FILE " + f);
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Cfg1.xml");
      host.Execute("PlotManager.Command.Activate");
      Console.WriteLine("ACTIVE " + host.Configurations.ActiveLayoutConfiguration?.Name);
      host.Execute("PlotManager.Command.OpenActive");
      Console.WriteLine("OPEN " + host.Configurations.ActiveLayoutConfiguration?.IsOpen + " " + host.Configurations.ActiveLayoutConfiguration?.ConfigurationState);
      Directory.CreateDirectory(Path.Combine(host.ProjectFolder, "Layouts"));
      Console.WriteLine("LAYOUT " + ((Layouts.LayoutManager)host.Configurations.LayoutManager).AddNewLayout(LayoutType.Layout1x1, "L1", false));
      Console.WriteLine("DIRTY " + host.Configurations.ActiveLayoutConfiguration.IsDirty);
      host.Execute("PlotManager.Command.Save");
      Console.WriteLine(File.ReadAllText(Path.Combine(host.ProjectFolder, "Layout Configurations", "Cfg1.xml")));
      host.Execute("PlotManager.Command.CloseConfiguration");
      Console.WriteLine("OPEN " + host.Configurations.ActiveLayoutConfiguration?.IsOpen);
      var t = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(20000); foreach (var l in MessageHandler.Lines) Console.WriteLine("MSG " + l); Console.Out.Flush(); Environment.Exit(3); }) { IsBackground = true };
      t.Start();
      host.Execute("PlotManager.Command.RemoveConfiguration");
      Console.WriteLine("ACTIVE " + host.Configurations.ActiveLayoutConfiguration?.Name);
      foreach (var l in MessageHandler.Lines) Console.WriteLine("MSG " + l);
      host.Reset();
    }
  }
}
