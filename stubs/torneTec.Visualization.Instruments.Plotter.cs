// Stand-in for the host program's plotter instruments (torneTec.Visualization.Instruments.Plotter), a plain renderer:
// the time plotter, and the base of both plotters. A plotter takes a drop of variables (format
// ClipboardDataFormats.VariableDescription: a list of (measurement ID, signal path)), resolves each through the
// registered IVaVariableProvider, raises ConnectionAdded and connects the variable to its value store; it draws the
// connected values as lines (time on the x axis for the time plotter) with their names, and repaints when the
// provider reports new values. Its context menu switches the plotter type through the plug-in's layout and removes
// the connections (ConnectionDeleting first).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.VariableAccessLib;
using torneTec.ValueStoreKernelLib3;
using torneTec.Visualization.Automation;
using torneTec.Visualization.Layouter;

namespace torneTec.Visualization.Instruments.Plotter
{
  public class InstrumentBorder
  {
    public bool Enabled { get; set; } = true;
  }

  public class Toolbar
  {
    public bool ButtonVisible { get; set; } = true;
  }

  public class ToolStates
  {
    private readonly PlotterInstrument owner;
    internal ToolStates(PlotterInstrument owner) { this.owner = owner; }
    internal bool Measuring { get; private set; }
    public void StartMeasurement() { Measuring = true; owner.Invalidate(); }
    public void StopMeasurement() { Measuring = false; owner.Invalidate(); }
  }

  public class DaqManager
  {
    public torneTec.Common.Automation.Enums.PlotterMode PlotterMode { get; set; }
  }

  public class Grid
  {
    private readonly PlotterInstrument owner;
    private bool enabled;
    internal Grid(PlotterInstrument owner) { this.owner = owner; }
    public bool Enabled { get { return enabled; } set { enabled = value; owner.Changed(); } }
  }

  public class Variable
  {
    public torneTec.Common.VariableAccessLib.IVaVariableInfo VariableInfo { get; set; }
    internal ValueStoreClass ValueStore { get; set; }
  }

  public class ChartAxis
  {
    public torneTec.Visualization.Instruments.Plotter.Axis ChartClient { get; set; }
  }

  /// <summary>A line of a plotter: its name and its points.</summary>
  internal class Series
  {
    public string Name;
    public double[] X;
    public double[] Y;
  }

  /// <summary>The base of the plotters: drop, connections, drawing, context menu.</summary>
  public abstract class PlotterInstrument : InstrumentCore, IViConnectableInstrumentEvents
  {
    private static readonly Color[] Colors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple };
    private readonly HashSet<IVaVariableProvider> providers = new HashSet<IVaVariableProvider>();

    protected PlotterInstrument()
    {
      AllowDrop = true;
      BackColor = Color.White;
      ContextMenuStrip = new ContextMenuStrip();
      ContextMenuStrip.Items.Add(SwitchCaption, null, (s, e) => Manager.Document.ChangeInstrumentType(this));
      ContextMenuStrip.Items.Add("Remove signals", null, (s, e) => RemoveConnections());
      ToolStates = new ToolStates(this);
    }

    public event ConnectionEventHandler ConnectionAdded;
    public event ConnectionEventHandler ConnectionDeleting;
    public InstrumentBorder InstrumentBorder { get; } = new InstrumentBorder();
    public ToolStates ToolStates { get; }

    internal abstract bool GridShown { get; set; }
    /// <summary>The connected variables with their slots (see <see cref="Restore"/>).</summary>
    internal abstract IEnumerable<KeyValuePair<IVaVariableInfo, int>> Connections { get; }
    protected abstract string Caption { get; }
    protected abstract string SwitchCaption { get; }

    /// <summary>Connects the variables of a drop (a list of (measurement ID, signal path) pairs).</summary>
    public void DropData(IDataObject data)
    {
      var variables = data.GetData(ClipboardDataFormats.VariableDescription) as IEnumerable<KeyValuePair<Guid, string>>;
      foreach (var variable in variables ?? new KeyValuePair<Guid, string>[0])
      {
        foreach (IVaVariableProvider provider in VaVariableAccessService.Providers)
        {
          IVaVariableInfo info = provider.ResolveVariable(variable.Key, variable.Value);
          if (info != null)
          {
            KeyValuePair<object, Action<ValueStoreClass>> connection = AddConnection(info);
            ConnectionAdded?.Invoke(this, connection.Key, "Variable", info);
            connection.Value(Connect(provider, info));
            break;
          }
        }
      }
      Changed();
    }

    /// <summary>Removes every connection, raising ConnectionDeleting for each.</summary>
    public void RemoveConnections()
    {
      foreach (KeyValuePair<object, IVaVariableInfo> connection in ConnectionObjects.ToList())
      {
        ConnectionDeleting?.Invoke(this, connection.Key, "Variable", connection.Value);
      }
      ClearConnections();
      Changed();
    }

    /// <summary>Adds a connection read from a document file in its slot and connects it to its value store.</summary>
    internal void Restore(IVaVariableInfo info, int slot)
    {
      ValueStoreClass store = null;
      foreach (IVaVariableProvider provider in VaVariableAccessService.Providers)
      {
        store = store ?? Connect(provider, info);
      }
      RestoreConnection(info, slot, store);
    }

    /// <summary>Adds a connection of the variable; gives the connection object and the setter of its value store.</summary>
    protected abstract KeyValuePair<object, Action<ValueStoreClass>> AddConnection(IVaVariableInfo info);
    protected abstract void RestoreConnection(IVaVariableInfo info, int slot, ValueStoreClass store);
    protected abstract IEnumerable<KeyValuePair<object, IVaVariableInfo>> ConnectionObjects { get; }
    protected abstract void ClearConnections();
    internal abstract IEnumerable<Series> Series { get; }

    protected static double[] Values(IValueStore store)
    {
      return (store?.Value as object[])?.Select(Convert.ToDouble).ToArray() ?? new double[0];
    }

    /// <summary>A line of the values of two stores; where one holds more values, the last ones belong together.</summary>
    internal static Series Aligned(string name, double[] x, double[] y)
    {
      int n = Math.Min(x.Length, y.Length);
      return new Series { Name = name, X = x.Skip(x.Length - n).ToArray(), Y = y.Skip(y.Length - n).ToArray() };
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
      e.Effect = e.Data.GetDataPresent(ClipboardDataFormats.VariableDescription) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
      DropData(e.Data);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Select(false);
      Manager.Document.Activate();
      base.OnMouseDown(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      g.DrawString(Caption + (ToolStates.Measuring ? " (running)" : string.Empty), Font, Brushes.Black, 4, 2);
      var area = new Rectangle(8, 20, Math.Max(1, Width - 16), Math.Max(1, Height - 28));
      g.DrawRectangle(Selected ? Pens.Black : Pens.Gray, area);
      if (InstrumentBorder.Enabled)
      {
        g.DrawRectangle(Pens.DarkGray, 0, 0, Width - 1, Height - 1);
      }
      for (int i = 1; GridShown && i < 4; i++)
      {
        g.DrawLine(Pens.LightGray, area.Left + area.Width * i / 4, area.Top, area.Left + area.Width * i / 4, area.Bottom);
        g.DrawLine(Pens.LightGray, area.Left, area.Top + area.Height * i / 4, area.Right, area.Top + area.Height * i / 4);
      }

      List<Series> series = Series.ToList();
      double[] xs = series.SelectMany(s => s.X).DefaultIfEmpty(0).ToArray();
      double[] ys = series.SelectMany(s => s.Y).DefaultIfEmpty(0).ToArray();
      double xMin = xs.Min(), xRange = Math.Max(xs.Max() - xMin, 1e-9), yMin = ys.Min(), yRange = Math.Max(ys.Max() - yMin, 1e-9);
      for (int i = 0; i < series.Count; i++)
      {
        using (var pen = new Pen(Colors[i % Colors.Length]))
        {
          g.DrawString(series[i].Name, Font, pen.Brush, area.Left + 4, area.Top + 4 + i * Font.Height);
          int n = Math.Min(series[i].X.Length, series[i].Y.Length);
          PointF[] points = Enumerable.Range(0, n).Select(k => new PointF(
            area.Left + (float)((series[i].X[k] - xMin) / xRange * area.Width),
            area.Bottom - (float)((series[i].Y[k] - yMin) / yRange * area.Height))).ToArray();
          if (points.Length > 1)
          {
            g.DrawLines(pen, points);
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      foreach (IVaVariableProvider provider in providers)
      {
        provider.ValuesChanged -= OnValuesChanged;
        provider.DataTransmissionCompleted -= OnValuesChanged;
      }
      providers.Clear();
      base.Dispose(disposing);
    }

    private ValueStoreClass Connect(IVaVariableProvider provider, IVaVariableInfo info)
    {
      if (providers.Add(provider))
      {
        provider.ValuesChanged += OnValuesChanged;
        provider.DataTransmissionCompleted += OnValuesChanged;
      }
      return provider.ConnectVariable(info);
    }

    private void OnValuesChanged(object sender, EventArgs e)
    {
      if (IsHandleCreated)
      {
        BeginInvoke((Action)Invalidate);
      }
    }
  }

  /// <summary>The time plotter: one plot with one y axis; each dropped variable becomes a signal on it.</summary>
  public class TimePlotterInstrument : PlotterInstrument
  {
    public TimePlotterInstrument()
    {
      ActivePlot = new BasePlot(this);
    }

    public torneTec.Visualization.Instruments.Plotter.BasePlot ActivePlot { get; set; }
    public Toolbar Toolbar { get; } = new Toolbar();

    internal override bool GridShown { get { return ActivePlot.Grid.Enabled; } set { ActivePlot.Grid.Enabled = value; } }
    protected override string Caption { get { return "Time plotter"; } }
    protected override string SwitchCaption { get { return "Change to XY plotter"; } }

    internal override IEnumerable<KeyValuePair<IVaVariableInfo, int>> Connections
    {
      get { return ActivePlot.Axes.SelectMany((a, i) => a.SignalList.Select(s => new KeyValuePair<IVaVariableInfo, int>(s.DefaultVariable.VariableInfo, i))); }
    }

    protected override IEnumerable<KeyValuePair<object, IVaVariableInfo>> ConnectionObjects
    {
      get { return ActivePlot.Axes.SelectMany(a => a.SignalList).Select(s => new KeyValuePair<object, IVaVariableInfo>(s, s.DefaultVariable.VariableInfo)); }
    }

    internal override IEnumerable<Series> Series
    {
      get
      {
        foreach (Signal signal in ActivePlot.Axes.SelectMany(a => a.SignalList))
        {
          ValueStoreClass store = signal.DefaultVariable.ValueStore;
          double[] values = Values(store);
          double[] times = store?.TimeAxis == null ? Enumerable.Range(0, values.Length).Select(k => (double)k).ToArray() : Values(store.TimeAxis as IValueStore);
          yield return Aligned(signal.DefaultVariable.VariableInfo.VariableName, times, values);
        }
      }
    }

    protected override KeyValuePair<object, Action<ValueStoreClass>> AddConnection(IVaVariableInfo info)
    {
      Signal signal = ActivePlot.Axes[0].Add(info);
      return new KeyValuePair<object, Action<ValueStoreClass>>(signal, store => signal.DefaultVariable.ValueStore = store);
    }

    protected override void RestoreConnection(IVaVariableInfo info, int slot, ValueStoreClass store)
    {
      while (ActivePlot.Axes.Count <= slot)
      {
        ActivePlot.Axes.Add(new Axis());
      }
      ActivePlot.Axes[slot].Add(info).DefaultVariable.ValueStore = store;
    }

    protected override void ClearConnections()
    {
      ActivePlot.Axes.ForEach(a => a.SignalList.Clear());
    }
  }

  public class BasePlot
  {
    internal BasePlot(PlotterInstrument owner)
    {
      Grid = new Grid(owner);
    }

    internal List<Axis> Axes { get; } = new List<Axis> { new Axis() };
    public IEnumerable<torneTec.Visualization.Instruments.Plotter.Axis> YAxesManager { get { return Axes; } }
    public DaqManager DaqManager { get; } = new DaqManager();
    public Grid Grid { get; }
  }

  public class Axis
  {
    internal List<Signal> SignalList { get; } = new List<Signal>();
    public IEnumerable<torneTec.Visualization.Instruments.Plotter.Signal> Signals { get { return SignalList; } }

    internal Signal Add(IVaVariableInfo info)
    {
      var signal = new Signal(this, info);
      SignalList.Add(signal);
      return signal;
    }
  }

  public class Signal
  {
    internal Signal(Axis axis, IVaVariableInfo info)
    {
      YChartAxis = new ChartAxis { ChartClient = axis };
      DefaultVariable = new Variable { VariableInfo = info };
    }

    public Variable DefaultVariable { get; }
    public ChartAxis YChartAxis { get; }
  }

}
