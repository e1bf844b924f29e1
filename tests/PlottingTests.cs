using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MDLDParameterizationInternalLib;
using PlatformAccessLib;
using torneTec.Common.MessageHandler;
using torneTec.Common.ServiceProvider;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.Configuration;
using torneTec.ModelDesk.PlotManager.DSVarAccess;
using torneTec.ModelDesk.PlotManager.Factories;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Model;
using torneTec.ModelDesk.PlotManager.Simulation;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.Factories;
using torneTec.ModelDesk.PlotManagerMessages;
using torneTec.Scenario.Algorithms.FactoryManager.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ValueStoreKernelLib3;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// The plotting managers as <c>PlotManagerFacade.Initialize</c> and <c>LayoutConfigurationManager</c> create and join
  /// them, with an open configuration without layouts; the host's parametrization has the model of tests/Data/Model
  /// active (Simulink: run by the MATLAB stand-in; VEOS: the real-time application on the platform stand-in).
  /// </summary>
  internal sealed class Plotting : IDisposable
  {
    private static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(Plotting).Assembly.Location), "Data", "Model");
    private readonly MDLDParameterization parametrization = new MDLDParameterization { MatlabInstallationRoot = Path.GetTempPath() };

    internal readonly DataAcquisitionManager DataAcquisition;
    internal readonly ILayoutConfiguration Configuration;
    internal readonly List<DataAcquisitionState> States = new List<DataAcquisitionState>();

    internal Plotting(PlatformConstants platform)
    {
      MessageHandler.Interactive = false;
      var factories = (IFactoryManagerInternal)FactoryManager.Instance;
      factories.AddFactory<IProgressbarProviderFactory>(new ProgressbarProviderFactory(), false);
      factories.AddFactory<IModelStructureFactory>(new ModelStructureFactory(), false);
      ThreadInvoker.Init();
      ServiceProviderClass.AddService(typeof(IDsPlatformProvider).GUID, new PlatformProvider());
      parametrization.ActiveModelConfiguration = new ModelConfigurationInfo
      {
        ActivePlatform = platform,
        ModelPath = Path.Combine(Folder, "VehicleModel.mdl"),
        MATLABWorkingDirectory = Folder,
        SDFPathVEOS = Path.Combine(Folder, "VehicleModel.sdf"),
        PlatformInfoVEOS = new PlatformInfo(DsEPlatformKind.pfkVEOS),
        ActualModelStructureFile = Path.Combine(Folder, "VehicleModel.xml")
      };
      ComponentsCollectionAdapter.Instance.AddComponent(parametrization);

      var messages = new MessageManager();
      var parametrizationAdapter = new MDLDParametrizationAdapter(messages);
      var modelManager = new ModelManager(messages, parametrizationAdapter);
      var simulationController = new SimulationController(modelManager, messages);
      DataAcquisition = new DataAcquisitionManager(messages, modelManager, simulationController);
      var configurations = new LayoutConfigurationManager(messages, null, null, null, parametrizationAdapter, DataAcquisition, null, null, null);
      DataAcquisition.LayoutConfigurationManager = configurations;
      DataAcquisition.DAQStateChanged += (sender, state) => States.Add(state);

      // LayoutConfigurationManager.ActivateLayoutConfiguration, then PlotManagerFacade.LayoutConfigurationManagerOnPropertyChanged.
      Configuration = configurations.CreateLayoutConfigurationInstance("Plotting");
      typeof(LayoutConfigurationManager).GetProperty("ActiveLayoutConfiguration").SetValue(configurations, Configuration);
      modelManager.TriggerManager = Configuration.TriggerManager;
      parametrizationAdapter.MeasurementManager = Configuration.MeasurementManager;
      modelManager.MeasurementManager = Configuration.MeasurementManager;
      simulationController.MeasurementManager = Configuration.MeasurementManager;
      DsCVariableAccessManager.Instance.SetMeasurementManager(Configuration.MeasurementManager);
      Configuration.Open();
    }

    internal IMeasurementManager Measurements => Configuration.MeasurementManager;

    /// <summary>Connects a signal as a plotter does when it is dropped on it; returns the signal's value store.</summary>
    internal ValueStoreClass Connect(string collector, string signalPath)
    {
      IMeasurement measurement = Measurements.SimulationMeasurements.Single(m => m.Name == collector);
      return DsCVariableAccessManager.Instance.ConnectVariable(DsCVariableAccessManager.Instance.ResolveVariable(measurement.MeasurementID, signalPath));
    }

    /// <summary>Sets an enabled stop rule with one condition, as <c>PlottingImpl.StartPlotting</c> sets its temporary rule.</summary>
    internal void StopWhen(ITriggerCondition condition)
    {
      var rule = new TriggerRule(TriggerType.StopTrigger, null, null, Measurements, null);
      rule.TriggerConditions.Clear();
      rule.AddTriggerCondition(condition);
      rule.IsTriggerEnabled = EnableTriggerState.Enabled;
      Configuration.TriggerManager.TemporaryStopTriggerRule = rule;
    }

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

    public void Dispose()
    {
      if (DataAcquisition.DataAcquisitionState != DataAcquisitionState.Stopped)
      {
        DataAcquisition.StopDataAcquisition();
      }
      ComponentsCollectionAdapter.Instance.RemoveComponent(parametrization);
    }
  }

  public class PlottingTests
  {
    [Fact]
    public void J31_TheOpenConfigurationHasTheModelsMeasurementsAndSignals()
    {
      using (var plotting = new Plotting(PlatformConstants.pcSimulink))
      {
        IList<IMeasurement> measurements = plotting.Measurements.SimulationMeasurements;

        Assert.Equal(new[] { "Vehicle", "Driver" }, measurements.Select(m => m.Name));
        Assert.Equal(new[] { "1", "2" }, measurements.Select(m => m.ContentID));
        Assert.All(measurements, m => Assert.True(m.IsOpen));
        Assert.Equal(new[] { "Chassis.v_x", "Chassis.a_x" }, measurements[0].SignalCollection.Signals.Select(s => s.FullPath));
        Assert.Equal(0.02, measurements[1].SamplingPeriod);
      }
    }

    [Fact]
    public void J32_StartPlottingWithSimulinkFillsTheValueStoresFromTheSimulation()
    {
      using (var plotting = new Plotting(PlatformConstants.pcSimulink))
      {
        ValueStoreClass a_x = plotting.Connect("Vehicle", "Chassis.a_x");

        Assert.True(plotting.DataAcquisition.StartDataAcquisition());
        Assert.True(Plotting.WaitFor(() => a_x.NumberOfMeasuredItems >= 150));

        // Signal Idx 1 of the MATLAB stand-in's simulation is 2 sin(t); simulated time starts at 0.
        double[] times = Plotting.Values(a_x.TimeAxis);
        double[] values = Plotting.Values(a_x);
        Assert.Equal(times.Length, values.Length);
        Assert.All(Enumerable.Range(0, values.Length), i => Assert.Equal(2 * Math.Sin(times[i]), values[i], 9));
        Assert.Equal(new List<DataAcquisitionState> { DataAcquisitionState.Started }, plotting.States);
      }
    }

    [Fact]
    public void J32_StartPlottingWithTheRealTimeModelFillsTheValueStoresFromThePlatform()
    {
      using (var plotting = new Plotting(PlatformConstants.pcVEOS))
      {
        ValueStoreClass v_x = plotting.Connect("Vehicle", "Chassis.v_x");
        ValueStoreClass brake = plotting.Connect("Driver", "Brake");

        Assert.True(plotting.DataAcquisition.StartDataAcquisition());
        Assert.True(Plotting.WaitFor(() => v_x.NumberOfMeasuredItems >= 50 && brake.NumberOfMeasuredItems >= 50));

        Assert.Equal(v_x.NumberOfMeasuredItems, ((ValueStoreClass)v_x.TimeAxis).NumberOfMeasuredItems);
        Assert.Equal(new List<DataAcquisitionState> { DataAcquisitionState.Started }, plotting.States);
      }
    }

    [Fact]
    public void J32_ASimulinkStopTriggerStopsPlotting()
    {
      using (var plotting = new Plotting(PlatformConstants.pcSimulink))
      {
        plotting.Connect("Vehicle", "Chassis.v_x");
        // The model's stop-trigger block writes the Driver collector's rows as "stop condition met" from 1.5 s on.
        ISignal brake = plotting.Measurements.GetSignalByPlotCollectorName("Driver", "Brake");
        plotting.StopWhen(new TriggerCondition(brake, new TriggerOperandItem(TriggerOperand.PositiveEdge, ""), 0, 0.5, 0, ConditionType.Signal, plotting.Measurements));

        Assert.True(plotting.DataAcquisition.StartDataAcquisition());

        Assert.True(Plotting.WaitFor(() => plotting.States.Contains(DataAcquisitionState.Stopped)));
        Assert.Equal(DataAcquisitionState.Stopped, plotting.DataAcquisition.DataAcquisitionState);
      }
    }

    [Fact]
    public void J32_ARealTimeStopTriggerStopsPlotting()
    {
      using (var plotting = new Plotting(PlatformConstants.pcVEOS))
      {
        ValueStoreClass v_x = plotting.Connect("Vehicle", "Chassis.v_x");
        plotting.StopWhen(new TriggerCondition(null, new TriggerOperandItem(TriggerOperand.NoOperand, ""), 0, 0, 0.5, ConditionType.TimeConditionType, plotting.Measurements));

        Assert.True(plotting.DataAcquisition.StartDataAcquisition());

        Assert.True(Plotting.WaitFor(() => plotting.States.Contains(DataAcquisitionState.Stopped)));
        // The platform recorded 0.5 s at 10 ms.
        Assert.InRange(v_x.NumberOfMeasuredItems, 50, 52);
      }
    }

    [Fact]
    public void J33_StopPlottingStopsTheAcquisitionAndTheSimulation()
    {
      using (var plotting = new Plotting(PlatformConstants.pcSimulink))
      {
        ValueStoreClass v_x = plotting.Connect("Vehicle", "Chassis.v_x");
        Assert.True(plotting.DataAcquisition.StartDataAcquisition());
        Assert.True(Plotting.WaitFor(() => v_x.NumberOfMeasuredItems > 0));

        Assert.True(plotting.DataAcquisition.StopDataAcquisition());

        Assert.Equal(new List<DataAcquisitionState> { DataAcquisitionState.Started, DataAcquisitionState.Stopped }, plotting.States);
        IMeasurement vehicle = plotting.Measurements.SimulationMeasurements[0];
        Assert.True(vehicle.StopTimeStamp > vehicle.StartTimeStamp);
        int count = v_x.NumberOfMeasuredItems;
        Assert.False(Plotting.WaitFor(() => v_x.NumberOfMeasuredItems > count, 0.5));
      }
    }
  }
}
