// Stand-in for the host program's torneTec.Visualization.Instruments.XYPlotter (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Visualization.Instruments.XYPlotter
{
  public class MainVariableAdapter
  {
    public VariableAccessor VariableAccessor { get; }
  }

  public class VariableAccessor
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo VariableInfo { get; }
  }

  public class XYPlot
  {
    public torneTec.Visualization.Instruments.XYPlotter.CurveManager Curves { get; set; }
  }

  public class VariableManager
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo GetVariableInfo() { throw new System.NotImplementedException(); }
    public MainVariableAdapter MainVariableAdapter { get; }
  }

  public class XYPlotterInstrument
  {
    public IEnumerable<torneTec.Visualization.Instruments.XYPlotter.Curve> Curves { get; set; }
    public bool GridEnabled { get; set; }
    public XYPlot ActiveXYPlot { get; }
    public torneTec.Visualization.Instruments.Plotter.InstrumentBorder InstrumentBorder { get; }
  }

  public class CurveManager
  {
    public torneTec.Visualization.Instruments.XYPlotter.Curve ActiveCurve { get; set; }
  }

  public class Curve
  {
    public CurveVariable XVariable { get; }
    public CurveVariable YVariable { get; }
  }

  public class CurveVariable
  {
    public VariableManager VariableManager { get; }
  }
}
