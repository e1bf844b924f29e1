// Stand-in for the host program's XY plotter instrument (torneTec.Visualization.Instruments.XYPlotter), a plain
// renderer (the base in torneTec.Visualization.Instruments.Plotter): a dropped variable becomes the X variable of a
// new curve, or the Y variable of the active curve while that has none; a curve is drawn as Y over X.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.VariableAccessLib;
using torneTec.ValueStoreKernelLib3;
using torneTec.Visualization.Instruments.Plotter;

namespace torneTec.Visualization.Instruments.XYPlotter
{
  public class MainVariableAdapter
  {
    public VariableAccessor VariableAccessor { get; } = new VariableAccessor();
  }

  public class VariableAccessor
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo VariableInfo { get; internal set; }
    internal ValueStoreClass ValueStore { get; set; }
  }

  public class XYPlot
  {
    public torneTec.Visualization.Instruments.XYPlotter.CurveManager Curves { get; } = new CurveManager();
  }

  public class VariableManager
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo GetVariableInfo() { return MainVariableAdapter.VariableAccessor.VariableInfo; }
    public MainVariableAdapter MainVariableAdapter { get; } = new MainVariableAdapter();
  }

  public class XYPlotterInstrument : PlotterInstrument
  {
    private readonly List<Curve> curves = new List<Curve>();
    private bool gridEnabled;

    public IEnumerable<torneTec.Visualization.Instruments.XYPlotter.Curve> Curves { get { return curves; } }
    public bool GridEnabled { get { return gridEnabled; } set { gridEnabled = value; Changed(); } }
    public XYPlot ActiveXYPlot { get; } = new XYPlot();

    internal override bool GridShown { get { return GridEnabled; } set { GridEnabled = value; } }
    protected override string Caption { get { return "XY plotter"; } }
    protected override string SwitchCaption { get { return "Change to time plotter"; } }

    /// <summary>Slot of a curve variable: twice the curve's index, plus one for Y.</summary>
    internal override IEnumerable<KeyValuePair<IVaVariableInfo, int>> Connections
    {
      get { return ConnectionObjects.Select(c => new KeyValuePair<IVaVariableInfo, int>(c.Value, Slot((CurveVariable)c.Key))); }
    }

    protected override IEnumerable<KeyValuePair<object, IVaVariableInfo>> ConnectionObjects
    {
      get
      {
        return curves.SelectMany(c => new[] { c.XVariable, c.YVariable }).Where(v => v.Info != null)
          .Select(v => new KeyValuePair<object, IVaVariableInfo>(v, v.Info));
      }
    }

    internal override IEnumerable<Series> Series
    {
      get
      {
        return curves.Where(c => c.YVariable.Info != null).Select(c => Aligned(c.YVariable.Info.VariableName + " / " + c.XVariable.Info.VariableName,
          Values(c.XVariable.Accessor.ValueStore), Values(c.YVariable.Accessor.ValueStore)));
      }
    }

    protected override KeyValuePair<object, Action<ValueStoreClass>> AddConnection(IVaVariableInfo info)
    {
      Curve curve = ActiveXYPlot.Curves.ActiveCurve;
      if (curve == null || curve.YVariable.Info != null)
      {
        curve = new Curve();
        curves.Add(curve);
        ActiveXYPlot.Curves.ActiveCurve = curve;
      }
      CurveVariable variable = curve.XVariable.Info == null ? curve.XVariable : curve.YVariable;
      variable.Accessor.VariableInfo = info;
      return new KeyValuePair<object, Action<ValueStoreClass>>(variable, store => variable.Accessor.ValueStore = store);
    }

    protected override void RestoreConnection(IVaVariableInfo info, int slot, ValueStoreClass store)
    {
      while (curves.Count <= slot / 2)
      {
        curves.Add(new Curve());
      }
      VariableAccessor accessor = (slot % 2 == 0 ? curves[slot / 2].XVariable : curves[slot / 2].YVariable).Accessor;
      accessor.VariableInfo = info;
      accessor.ValueStore = store;
      ActiveXYPlot.Curves.ActiveCurve = curves[slot / 2];
    }

    protected override void ClearConnections()
    {
      curves.Clear();
      ActiveXYPlot.Curves.ActiveCurve = null;
    }

    private int Slot(CurveVariable variable)
    {
      Curve curve = curves.First(c => c.XVariable == variable || c.YVariable == variable);
      return curves.IndexOf(curve) * 2 + (curve.YVariable == variable ? 1 : 0);
    }
  }

  public class CurveManager
  {
    public torneTec.Visualization.Instruments.XYPlotter.Curve ActiveCurve { get; set; }
  }

  public class Curve
  {
    public CurveVariable XVariable { get; } = new CurveVariable();
    public CurveVariable YVariable { get; } = new CurveVariable();
  }

  public class CurveVariable
  {
    public VariableManager VariableManager { get; } = new VariableManager();
    internal VariableAccessor Accessor { get { return VariableManager.MainVariableAdapter.VariableAccessor; } }
    internal IVaVariableInfo Info { get { return Accessor.VariableInfo; } }
  }
}
