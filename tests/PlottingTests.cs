using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MDLDParameterizationInternalLib;
using PlatformAccessLib;
using torneTec.Common;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ValueStoreKernelLib3;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// J31-J33 through the loaded component: a configuration of the fixture's project activated and opened from the
  /// menu, the project's Simulink model active (run by the MATLAB stand-in) or, switched as the host does, its real-time
  /// application (on the platform stand-in).
  /// </summary>
  [Collection("Host")]
  public sealed class PlottingTests : IDisposable
  {
    private const string Start = "PlotManager.Command.StartPlotting";
    private const string Stop = "PlotManager.Command.StopPlotting";
    private readonly HostFixture host;
    private readonly MDLDParameterization parametrization = ComponentsCollectionAdapter.Instance.GetInterface<MDLDParameterization>();
    private readonly ModelConfigurationInfo simulink;

    public PlottingTests(HostFixture host)
    {
      this.host = host;
      host.Reset();
      simulink = parametrization.ActiveModelConfiguration;
      // A configuration written as the configuration manager writes a new one, activated from the pool and opened.
      ILayoutConfigurationManager configurations = host.Configurations;
      Assert.True(configurations.CreateLayoutConfigurationInstance("Plotting.xml").Save(configurations.CreateLayoutConfigurationSerializerInstance()));
      DSCRestrictedFileDialogWrapper.Answers.Enqueue("Plotting.xml");
      host.Execute("PlotManager.Command.Activate");
      host.Execute("PlotManager.Command.OpenActive");
    }

    private IMeasurementManager Measurements => host.Configurations.MeasurementManager;

    public void Dispose()
    {
      if (host.IsEnabled(Stop))
      {
        host.Execute(Stop);
      }
      // A reader's last call may still wait for the UI thread.
      WaitFor(() => false, 0.2);
      parametrization.ActiveModelConfiguration = simulink;
      host.Reset();
    }

    /// <summary>The host makes the project's real-time application the active model and tells the component (J6).</summary>
    private void ActivateRealTimeModel()
    {
      parametrization.ActiveModelConfiguration = new ModelConfigurationInfo
      {
        ActivePlatform = PlatformConstants.pcVEOS,
        SDFPathVEOS = Path.ChangeExtension(simulink.ModelPath, ".sdf"),
        PlatformInfoVEOS = new PlatformInfo(DsEPlatformKind.pfkVEOS),
        ActualModelStructureFile = simulink.ActualModelStructureFile
      };
      host.Facade.ActiveModelChanged();
    }

    /// <summary>Connects a signal as a plotter does when it is dropped on it; returns the signal's value store.</summary>
    private ValueStoreClass Connect(string collector, string signalPath)
    {
      IMeasurement measurement = Measurements.SimulationMeasurements.Single(m => m.Name == collector);
      return DsCVariableAccessManager.Instance.ConnectVariable(DsCVariableAccessManager.Instance.ResolveVariable(measurement.MeasurementID, signalPath));
    }

    /// <summary>Sets an enabled stop rule with one condition, as <c>PlottingImpl.StartPlotting</c> sets its temporary rule.</summary>
    private void StopWhen(ITriggerCondition condition)
    {
      var rule = new TriggerRule(TriggerType.StopTrigger, null, null, Measurements, null);
      rule.TriggerConditions.Clear();
      rule.AddTriggerCondition(condition);
      rule.IsTriggerEnabled = EnableTriggerState.Enabled;
      host.Configurations.TriggerManager.TemporaryStopTriggerRule = rule;
    }

    /// <summary>Plotting runs: Start is disabled and Stop enabled, as the frame asks before it shows the menu.</summary>
    private bool Plotting => !host.IsEnabled(Start) && host.IsEnabled(Stop);

    /// <summary>Runs the UI thread's messages (the acquisition's calls) until the condition holds or the time is up.</summary>
    internal static bool WaitFor(Func<bool> condition, double seconds = 10)
    {
      var clock = Stopwatch.StartNew();
      while (!condition() && clock.Elapsed.TotalSeconds < seconds)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(10);
      }
      return condition();
    }

    internal static double[] Values(object store)
    {
      return ((object[])((ValueStoreClass)store).Value).Cast<double>().ToArray();
    }

    [Fact]
    public void J31_TheOpenConfigurationHasTheModelsMeasurementsAndSignals()
    {
      IList<IMeasurement> measurements = Measurements.SimulationMeasurements;

      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsOpen);
      Assert.Equal(new[] { "Vehicle", "Driver" }, measurements.Select(m => m.Name));
      Assert.Equal(new[] { "1", "2" }, measurements.Select(m => m.ContentID));
      Assert.All(measurements, m => Assert.True(m.IsOpen));
      Assert.Equal(new[] { "Chassis.v_x", "Chassis.a_x" }, measurements[0].SignalCollection.Signals.Select(s => s.FullPath));
      Assert.Equal(0.02, measurements[1].SamplingPeriod);
    }

    [Fact]
    public void J32_StartPlottingWithSimulinkFillsTheValueStoresFromTheSimulation()
    {
      ValueStoreClass a_x = Connect("Vehicle", "Chassis.a_x");
      Assert.True(host.IsEnabled(Start) && !host.IsEnabled(Stop));

      host.Execute(Start);

      Assert.True(Plotting);
      Assert.True(WaitFor(() => a_x.NumberOfMeasuredItems >= 150));
      // Signal Idx 1 of the MATLAB stand-in's simulation is 2 sin(t); simulated time starts at 0.
      double[] times = Values(a_x.TimeAxis);
      double[] values = Values(a_x);
      Assert.Equal(times.Length, values.Length);
      Assert.All(Enumerable.Range(0, values.Length), i => Assert.Equal(2 * Math.Sin(times[i]), values[i], 9));
    }

    [Fact]
    public void J32_StartPlottingWithTheRealTimeModelFillsTheValueStoresFromThePlatform()
    {
      ActivateRealTimeModel();
      Assert.True(host.Configurations.ActiveLayoutConfiguration.IsOpen);
      ValueStoreClass v_x = Connect("Vehicle", "Chassis.v_x");
      ValueStoreClass brake = Connect("Driver", "Brake");

      host.Execute(Start);

      Assert.True(Plotting);
      Assert.True(WaitFor(() => v_x.NumberOfMeasuredItems >= 50 && brake.NumberOfMeasuredItems >= 50));
      Assert.Equal(v_x.NumberOfMeasuredItems, ((ValueStoreClass)v_x.TimeAxis).NumberOfMeasuredItems);
    }

    [Fact]
    public void J32_ASimulinkStopTriggerStopsPlotting()
    {
      Connect("Vehicle", "Chassis.v_x");
      // The model's stop-trigger block writes the Driver collector's rows as "stop condition met" from 1.5 s on.
      ISignal brake = Measurements.GetSignalByPlotCollectorName("Driver", "Brake");
      StopWhen(new TriggerCondition(brake, new TriggerOperandItem(TriggerOperand.PositiveEdge, ""), 0, 0.5, 0, ConditionType.Signal, Measurements));

      host.Execute(Start);

      Assert.True(Plotting);
      Assert.True(WaitFor(() => host.IsEnabled(Start) && !host.IsEnabled(Stop)));
    }

    [Fact]
    public void J32_ARealTimeStopTriggerStopsPlotting()
    {
      ActivateRealTimeModel();
      ValueStoreClass v_x = Connect("Vehicle", "Chassis.v_x");
      StopWhen(new TriggerCondition(null, new TriggerOperandItem(TriggerOperand.NoOperand, ""), 0, 0, 0.5, ConditionType.TimeConditionType, Measurements));

      host.Execute(Start);

      Assert.True(WaitFor(() => host.IsEnabled(Start) && !host.IsEnabled(Stop)));
      // The platform recorded 0.5 s at 10 ms.
      Assert.InRange(v_x.NumberOfMeasuredItems, 50, 52);
    }

    [Fact]
    public void J27_J32_AFailedStartLeavesTheTriggerEditorUsable()
    {
      ActivateRealTimeModel();
      host.WhenShown<GUI.DescriptionDialog>(dialog =>
      {
        dialog.Controls.Find("txtName", true).Single().Text = "S1";
        ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
      });
      host.Execute("PlotManager.Command.NewStartTrigger");
      var editor = (Control)host.Site.ToolWindows["TriggerEditControl"].WindowContent;
      Control enable = editor.Controls.Find("cbEnableStartCondition", true).Single();
      Assert.True(enable.Enabled);

      // No signal is connected, so the platform has nothing to read and the start fails.
      host.Execute(Start);

      Assert.False(Plotting);
      Assert.True(enable.Enabled);
    }

    [Theory]
    [InlineData(PlatformConstants.pcSimulink)]
    [InlineData(PlatformConstants.pcVEOS)]
    public void J33_StopPlottingStopsTheAcquisitionAndTheSimulation(PlatformConstants platform)
    {
      if (platform == PlatformConstants.pcVEOS)
      {
        ActivateRealTimeModel();
      }
      ValueStoreClass v_x = Connect("Vehicle", "Chassis.v_x");
      host.Execute(Start);
      Assert.True(WaitFor(() => v_x.NumberOfMeasuredItems > 0));
      // Asking whether data is transmitted, while it is, leaves the acquisition as it is.
      var controller = (Simulation.SimulationController)PropertiesDialogTests.Field(host.Facade, "simulationController");
      Assert.Equal(DataTransmissionState.Active, controller.DataTransmissionState);

      host.Execute(Stop);

      Assert.True(host.IsEnabled(Start) && !host.IsEnabled(Stop));
      IMeasurement vehicle = Measurements.SimulationMeasurements[0];
      Assert.True(vehicle.StopTimeStamp > vehicle.StartTimeStamp);
      int count = v_x.NumberOfMeasuredItems;
      Assert.False(WaitFor(() => v_x.NumberOfMeasuredItems > count, 0.5));
    }

    [Fact]
    public void J33_AnotherComponentStopsThePlottingItStarted()
    {
      IDSPlotting plotting = host.Facade.PreparePlotting("Plotting.xml");
      int stopped = 0;
      plotting.PlottingStopped += (sender, e) => stopped++;
      Assert.True(plotting.StartPlotting());
      Assert.True(Plotting);

      Assert.True(plotting.StopPlotting());

      Assert.Equal(1, stopped);
      Assert.True(host.IsEnabled(Start) && !host.IsEnabled(Stop));
    }
  }
}
