// Stand-in for the host program's torneTec.Visualization.Instruments.Plotter (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Visualization.Instruments.Plotter
{
  public class InstrumentBorder
  {
    public bool Enabled { get; set; }
  }

  public class Toolbar
  {
    public bool ButtonVisible { get; set; }
  }

  public class ToolStates
  {
    public void StartMeasurement() { throw new System.NotImplementedException(); }
    public void StopMeasurement() { throw new System.NotImplementedException(); }
  }

  public class DaqManager
  {
    public torneTec.Common.Automation.Enums.PlotterMode PlotterMode { get; set; }
  }

  public class Grid
  {
    public bool Enabled { get; set; }
  }

  public class Variable
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo VariableInfo { get; set; }
  }

  public class ChartAxis
  {
    public torneTec.Visualization.Instruments.Plotter.Axis ChartClient { get; set; }
  }

  public class PlotterInstrument
  {

  }

  public class TimePlotterInstrument : PlotterInstrument
  {
    public torneTec.Visualization.Instruments.Plotter.BasePlot ActivePlot { get; set; }
    public InstrumentBorder InstrumentBorder { get; }
    public Toolbar Toolbar { get; }
    public ToolStates ToolStates { get; }
  }

  public class BasePlot
  {
    public IEnumerable<torneTec.Visualization.Instruments.Plotter.Axis> YAxesManager { get; set; }
    public DaqManager DaqManager { get; }
    public Grid Grid { get; }
  }

  public class Axis
  {
    public IEnumerable<torneTec.Visualization.Instruments.Plotter.Signal> Signals { get; set; }
  }

  public class Signal
  {
    public Variable DefaultVariable { get; }
    public ChartAxis YChartAxis { get; }
  }
}
