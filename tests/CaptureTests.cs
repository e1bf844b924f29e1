using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using MDLDParameterizationInternalLib;
using torneTec.Common;
using torneTec.CSMatIO.Io;
using torneTec.CSMatIO.Types;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ValueStoreKernelLib3;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  [Collection("Host")]
  public class CaptureTests : IDisposable
  {
    private readonly HostFixture host;

    public CaptureTests(HostFixture host)
    {
      this.host = host;
      host.Reset();
      bool created = host.Facade.CreateFile(ExperimentContentType.Measurement, "Captures", false);
      Assert.True(created, string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines));
      Assert.True(host.Configurations.ActivateLayoutConfiguration("Captures.xml", true), File.ReadAllText(Path.Combine(host.ProjectFolder, "Layout Configurations", "Captures.xml")) + string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines));
      Assert.True(host.Configurations.OpenConfiguration(), string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines));
    }

    public void Dispose()
    {
      int n = torneTec.Common.MessageHandler.MessageHandler.Lines.Count;
      host.Reset();
      Assert.True(host.Configurations.ActiveLayoutConfiguration == null, string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines.Skip(n-40)));
    }

    private IMeasurementManager Measurements => host.Configurations.MeasurementManager;

    [Fact]
    public void J34_RecordedSignalsAreSavedAsACaptureOfTheConfiguration()
    {
      IMeasurement vehicle = Measurements.SimulationMeasurements.Single(m => m.Name == "Vehicle");
      ValueStoreClass a_x = DsCVariableAccessManager.Instance.ConnectVariable(DsCVariableAccessManager.Instance.ResolveVariable(vehicle.MeasurementID, "Chassis.a_x"));
      host.Execute("PlotManager.Command.StartPlotting");
      Assert.True(Plotting.WaitFor(() => a_x.NumberOfMeasuredItems >= 50));
      host.Execute("PlotManager.Command.StopPlotting");
      double[] times = Plotting.Values(a_x.TimeAxis);

      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Run1.mat");
      Answer<ChooseSignalDialog>(dialog =>
      {
        var tree = dialog.Controls.OfType<DsCTreeList>().Single();
        tree.PerformCellClick(tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().First(), tree.Columns[0]);
        dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
      });
      host.Execute("PlotManager.Command.SaveCapture");

      string file = Path.Combine(host.ProjectFolder, "Measurements", "Run1.mat");
      Assert.True(File.Exists(file), string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines.Skip(10)));
      Console.WriteLine(string.Join("\n", torneTec.Common.MessageHandler.MessageHandler.Lines));
    }

    /// <summary>Has the next dialog of the given type answered as a user would, once it is shown.</summary>
    private static void Answer<T>(Action<T> user) where T : Form
    {
      var timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
        if (dialog != null && dialog.Visible)
        {
          timer.Dispose();
          user(dialog);
        }
      };
      timer.Start();
    }
  }
}
