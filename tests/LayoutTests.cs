using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.Factories;
using torneTec.ModelDesk.PlotManager.Instruments;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Model;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerMessages;
using torneTec.Scenario.Algorithms.FactoryManager.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.Visualization.Instruments.Plotter;
using torneTec.Visualization.Layouter;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// A 2x2 layout of the layouter stand-in, its plotters connected to the signals of a model structure file
  /// (Data/model.xml) as the program joins them. The project manager and the parametrization are answered by
  /// <see cref="Fake{T}"/> until their host stand-ins exist.
  /// </summary>
  public sealed class LayoutTests : IDisposable
  {
    private readonly string storage = Path.Combine(Path.GetTempPath(), "layouts-" + Guid.NewGuid().ToString("N"));
    private readonly MessageManager messages = new MessageManager();
    private readonly IMDLDProjectManagerAdapter project;
    private readonly SerializationHelper helper;
    private readonly MeasurementManager measurements;
    private readonly DataAcquisitionManager acquisition;
    private readonly Layout layout;

    public LayoutTests()
    {
      MessageHandler.Interactive = false;
      Directory.CreateDirectory(Path.Combine(storage, "Layouts"));
      project = Fake<IMDLDProjectManagerAdapter>.Create(new Dictionary<string, Func<object>> { ["GetStoragePath"] = () => storage, ["SetItemDirtyFlag"] = () => true });
      var parametrization = Fake<IMDLDParametrizationAdapter>.Create(new Dictionary<string, Func<object>>
      {
        ["get_ModelStructureFilePath"] = () => Path.Combine(Path.GetDirectoryName(typeof(LayoutTests).Assembly.Location), "Data", "model.xml"),
      });
      ((IFactoryManagerInternal)FactoryManager.Instance).AddFactory<IModelStructureFactory>(new ModelStructureFactory(), true);
      helper = new SerializationHelper(project, null);
      measurements = new MeasurementManager(project, null, helper, messages, null, parametrization);
      measurements.InitializeSimulationMeasurements();
      acquisition = new DataAcquisitionManager(messages, new ModelManager(messages, parametrization), null);
      DsCVariableAccessManager.Instance.SetMessageWrapper(messages);
      DsCVariableAccessManager.Instance.SetMeasurementManager(measurements);
      DsCVariableAccessManager.Instance.Advise();
      Visualization.Layouter.Configuration.Instance.SerializationHelper = helper;

      layout = new Layout("L1.lay", ServiceProviderAdapter.XDeskLayouter, measurements, acquisition, helper, project, messages);
      Assert.True(layout.Initialize(LayoutType.FourInstruments, "", ""));
    }

    private IMeasurement Measurement => measurements.SimulationMeasurements.Single();

    public void Dispose()
    {
      layout.Close(CloseOptions.NoUserMessageQuestion);
      File.Delete(layout.FullPath);
      Directory.Delete(storage, true);
      DsCVariableAccessManager.Instance.Unadvise();
    }

    [Fact]
    public void LayoutIsSavedAndLoadedWithItsPlottersConnectionsAndGrid()
    {
      Drop(0, "Vehicle.Speed");
      layout.GridVisible = true;
      Assert.True(layout.Save());
      Assert.True(layout.Close(CloseOptions.NoUserMessageQuestion));

      // The layouter raises DocumentOpened; the layout manager hands the document to its layout.
      Assert.True(layout.Open());
      Assert.True(layout.Initialize(ServiceProviderAdapter.XDeskLayouter.DocumentManager.ActiveDocument));

      Assert.Equal(4, layout.Instruments.OfType<TimePlotter>().Count());
      Assert.True(layout.GridVisible);
      Assert.Equal(new[] { "Vehicle.Speed" }, layout.Instruments[0].ConnectedSignals.Select(s => s.FullPath));
      Assert.Equal(new[] { "Vehicle.Speed" }, LayoutSerializer.Deserialize(layout.FullPath, measurements, messages).Signals.Select(s => s.FullPath));
    }

    [Fact]
    public void DroppedVariableIsRecordedUntilItsConnectionIsRemoved()
    {
      Drop(2, "Vehicle.Yaw");

      Assert.Equal(new[] { "Vehicle.Yaw" }, layout.ConnectedSignals.Select(s => s.FullPath));
      Assert.Equal(new[] { "Vehicle.Yaw" }, Measurement.YAxisSignals.Select(s => s.FullPath));

      Plotter(2).RemoveConnections();

      Assert.Empty(layout.ConnectedSignals);
      Assert.Empty(Measurement.YAxisSignals);
    }

    [Fact]
    public void PlotterContextMenuSwitchesBetweenTimeAndXYPlotter()
    {
      var layoutManager = new LayoutManager(project, helper, null, messages, measurements, acquisition, null);
      layoutManager.LayoutDocuments.Add(layout);
      Visualization.Layouter.Configuration.Instance.LayoutManager = layoutManager;
      var position = Plotter(1).Position;

      Click(Plotter(1), "Change to XY plotter");
      Assert.IsType<XYPlotter>(layout.Instruments[1]);
      Assert.Equal(position, Plotter(1).Position);

      Click(Plotter(1), "Change to time plotter");
      Assert.Equal(4, layout.Instruments.OfType<TimePlotter>().Count());
    }

    [Fact]
    public void ClosingALayoutClosesItsDocument()
    {
      var document = ServiceProviderAdapter.XDeskLayouter.DocumentManager.ActiveDocument;
      ILayout closed = null;
      layout.LayoutClosed += l => closed = l;

      Assert.True(layout.Close(CloseOptions.NoUserMessageQuestion));

      Assert.Same(layout, closed);
      Assert.False(layout.IsOpen);
      Assert.DoesNotContain(document, ServiceProviderAdapter.XDeskLayouter.DocumentManager.Documents);
    }

    /// <summary>Drops a signal on a plotter as the Signal Selector's drag does.</summary>
    private void Drop(int plotter, string signalPath)
    {
      var signals = new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(Measurement.MeasurementID, signalPath) };
      Plotter(plotter).DropData(new DataObject(ClipboardDataFormats.VariableDescription, signals));
    }

    private PlotterInstrument Plotter(int index)
    {
      return layout.InstrumentManager.ToplevelInstruments.GetItem(0).Childs.Cast<PlotterInstrument>().Single(p => p.UniqueID == layout.Instruments[index].UniqueID);
    }

    private static void Click(PlotterInstrument plotter, string item)
    {
      plotter.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
    }
  }
}
