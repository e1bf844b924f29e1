// Stand-in for the host program's real-time platform access (PlatformAccessLib): a simulated platform (a device).
// The host registers a PlatformProvider with the service provider under typeof(IDsPlatformProvider).GUID. The
// platform loads an application (its file must exist) and runs it from then on; the value of a variable at
// application time t (seconds) is (i + 1) * sin(t), i being the index in brackets at the end of the variable's path
// ("...Out1[007]") or 0. A reader samples its variables every 10 ms times the downsampling from BeginReading on and
// hands out the samples taken since its last call. Triggers: a start or stop trigger holds when a trigger variable's
// value is below (condition type 1) or above (2) the trigger value, or when the time-out has passed since reading
// (start) or recording (stop) began; it takes effect after its delay.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using torneTec.Common.DataTypes;
using torneTec.ValueStoreKernelLib3;

namespace PlatformAccessLib
{
  public interface IDsPlatformConfiguration
  {
    bool ConnectToApplication(string fullPath);
    bool LoadApplication(string fullPath, bool arg1, bool arg2);
  }

  public class PlatformInfo : IDsPlatformInfo
  {
    public PlatformInfo() { }
    public PlatformInfo(DsEPlatformKind platformKind) { PlatformKind = platformKind; }
    public DsEPlatformKind PlatformKind { get; private set; }
  }

  public interface IDsPlatformInfo
  {
    DsEPlatformKind PlatformKind { get; }
  }

  public interface IDsPlatformProvider
  {
    PlatformAccessLib.IDsPlatformAccessor GetPlatformAccessor(PlatformAccessLib.IDsPlatformInfo platformInfo, string arg1);
    bool PlatformAccessorAvailable(PlatformAccessLib.IDsPlatformInfo platformInfo, out string infoMessage);
    bool RedeemPlatformAccessor(PlatformAccessLib.PlatformAccessor arg0);
  }

  /// <summary>The host's platform provider: it hands out one accessor to its platform at a time.</summary>
  public class PlatformProvider : IDsPlatformProvider, IDsPlatformConfiguration
  {
    private readonly Stopwatch applicationTime = new Stopwatch();
    private PlatformAccessor accessor;

    /// <summary>The full path of the loaded application, or null.</summary>
    public string LoadedApplication { get; private set; }

    /// <summary>Seconds since the application was loaded.</summary>
    internal double Time { get { return applicationTime.Elapsed.TotalSeconds; } }

    public bool PlatformAccessorAvailable(IDsPlatformInfo platformInfo, out string infoMessage)
    {
      infoMessage = accessor == null ? string.Empty : "The platform is in use.";
      return accessor == null;
    }

    public IDsPlatformAccessor GetPlatformAccessor(IDsPlatformInfo platformInfo, string client)
    {
      if (accessor != null)
      {
        return null;
      }
      accessor = new PlatformAccessor(this);
      return accessor;
    }

    public bool RedeemPlatformAccessor(PlatformAccessor platformAccessor)
    {
      if (platformAccessor == null || platformAccessor != accessor)
      {
        return false;
      }
      accessor.Invalidate();
      accessor = null;
      return true;
    }

    public bool LoadApplication(string fullPath, bool arg1, bool arg2)
    {
      if (!File.Exists(fullPath))
      {
        return false;
      }
      LoadedApplication = Path.GetFullPath(fullPath);
      applicationTime.Restart();
      return true;
    }

    public bool ConnectToApplication(string fullPath)
    {
      return LoadedApplication != null && !string.IsNullOrEmpty(fullPath) && Path.GetFullPath(fullPath) == LoadedApplication;
    }

    /// <summary>The value of a variable of the loaded application at application time <paramref name="time"/>.</summary>
    internal static double Value(string variablePath, double time)
    {
      Match index = Regex.Match(variablePath ?? string.Empty, @"\[(\d+)\]$");
      return (index.Success ? int.Parse(index.Groups[1].Value) + 1 : 1) * Math.Sin(time);
    }
  }

  public interface IDsPlatformAccessor
  {
    bool IsValid();
    PlatformAccessLib.IDsVariableReader ReadAccess { get; }
    PlatformAccessLib.IDsVariableReaderConfiguration ReaderConfiguration { get; }
    IDsPlatformConfiguration Configuration { get; }
  }

  /// <summary>Access to the platform, valid until it is redeemed.</summary>
  public class PlatformAccessor : IDsPlatformAccessor
  {
    private readonly PlatformProvider platform;
    private readonly VariableReader reader;
    private bool valid = true;

    internal PlatformAccessor(PlatformProvider platform)
    {
      this.platform = platform;
      reader = new VariableReader(platform);
    }

    public bool IsValid() { return valid; }
    public PlatformAccessLib.IDsVariableReader ReadAccess { get { return reader; } }
    public PlatformAccessLib.IDsVariableReaderConfiguration ReaderConfiguration { get { return reader; } }
    public IDsPlatformConfiguration Configuration { get { return platform; } }

    internal void Invalidate() { valid = false; }
  }

  public interface IDsVariableReader
  {
    void BeginReading();
    void EndReading();
    PlatformAccessLib.IDsCaptureResult GetAllValues();
  }

  public interface IDsVariableReaderConfiguration
  {
    uint Downsampling { get; set; }
    PlatformAccessLib.TriggerConfiguration StartTriggerConfiguration { get; }
    PlatformAccessLib.TriggerConfiguration StopTriggerConfiguration { get; }
    string Task { get; set; }
    bool AddVariable(string completePath, string arg1);
  }

  /// <summary>Reads variables of the loaded application, with start and stop triggers.</summary>
  internal class VariableReader : IDsVariableReader, IDsVariableReaderConfiguration
  {
    private const double BasePeriod = 0.01;

    /// <summary>The capture state of a batch without a trigger event.</summary>
    private const DsECaptureState Capturing = DsECaptureState.NoTriggerOccured;

    private readonly PlatformProvider platform;
    private readonly List<string> variables = new List<string>();
    private bool reading;
    private bool started;
    private bool stopped;
    private long sample;
    private double readingBegin;
    private double recordingBegin;
    private double startAt = double.MaxValue;
    private double stopAt = double.MaxValue;

    internal VariableReader(PlatformProvider platform)
    {
      this.platform = platform;
    }

    public uint Downsampling { get; set; } = 1;
    public string Task { get; set; } = string.Empty;
    public TriggerConfiguration StartTriggerConfiguration { get; } = new TriggerConfiguration();
    public TriggerConfiguration StopTriggerConfiguration { get; } = new TriggerConfiguration();

    public bool AddVariable(string completePath, string arg1)
    {
      if (platform.LoadedApplication == null || string.IsNullOrEmpty(completePath))
      {
        return false;
      }
      variables.Add(completePath);
      return true;
    }

    public void BeginReading()
    {
      reading = true;
      stopped = false;
      started = !StartTriggerConfiguration.Active;
      readingBegin = recordingBegin = platform.Time;
      sample = (long)Math.Ceiling(readingBegin / Period);
      startAt = stopAt = double.MaxValue;
    }

    public void EndReading()
    {
      reading = false;
    }

    public IDsCaptureResult GetAllValues()
    {
      if (!reading || stopped)
      {
        return null;
      }

      DsECaptureState state = Capturing;
      ValueStoreClass times = new ValueStoreClass();
      List<ValueStoreClass> stores = new List<ValueStoreClass>();
      foreach (string variable in variables)
      {
        stores.Add(new ValueStoreClass { TimeAxis = times });
      }

      for (double now = platform.Time; !stopped && sample * Period <= now; sample++)
      {
        double time = sample * Period;
        if (!started)
        {
          if (startAt == double.MaxValue && StartTriggerConfiguration.Holds(time, readingBegin))
          {
            startAt = time + StartTriggerConfiguration.Delay;
          }
          if (time < startAt)
          {
            continue;
          }
          started = true;
          recordingBegin = time;
          state = DsECaptureState.StartTriggerOccured;
        }

        times.Append8ByteArray(1, new[] { time }, 0);
        for (int i = 0; i < variables.Count; i++)
        {
          stores[i].Append8ByteArray(1, new[] { PlatformProvider.Value(variables[i], time) }, 0);
        }

        if (stopAt == double.MaxValue && StopTriggerConfiguration.Active && StopTriggerConfiguration.Holds(time, recordingBegin))
        {
          stopAt = time + StopTriggerConfiguration.Delay;
        }
        if (time >= stopAt)
        {
          stopped = true;
          state = DsECaptureState.StopTriggerOccured;
        }
      }

      // A batch without samples carries no value stores.
      Unknowns values = null;
      if (times.NumberOfMeasuredItems > 0)
      {
        values = new Unknowns();
        stores.ForEach(values.Add);
      }
      return new CaptureResult(state, values);
    }

    private double Period { get { return BasePeriod * Math.Max(1u, Downsampling); } }
  }

  public interface IDsTriggerConfiguration
  {
    bool Active { get; set; }
    void AddTriggerVariable(string fullPath, PlatformAccessLib.DsETriggerConditionType conditionType, double triggerValue);
    double Delay { get; set; }
    double Timeout { get; set; }
  }

  public class TriggerConfiguration : IDsTriggerConfiguration
  {
    private readonly List<Tuple<string, DsETriggerConditionType, double>> conditions = new List<Tuple<string, DsETriggerConditionType, double>>();

    public bool Active { get; set; }
    public double Delay { get; set; }
    public double Timeout { get; set; }

    public void AddTriggerVariable(string fullPath, PlatformAccessLib.DsETriggerConditionType conditionType, double triggerValue)
    {
      conditions.Add(Tuple.Create(fullPath, conditionType, triggerValue));
    }

    /// <summary>Whether the trigger holds at <paramref name="time"/>, its time-out counting from <paramref name="since"/>.</summary>
    internal bool Holds(double time, double since)
    {
      if (Timeout > 0 && time - since >= Timeout)
      {
        return true;
      }
      foreach (var condition in conditions)
      {
        double value = PlatformProvider.Value(condition.Item1, time);
        if ((int)condition.Item2 == 1 ? value < condition.Item3 : value > condition.Item3)
        {
          return true;
        }
      }
      return false;
    }
  }

  public interface IDsCaptureResult
  {
    PlatformAccessLib.DsECaptureState GetCaptureState();
    IUnknowns GetValues();
  }

  internal class CaptureResult : IDsCaptureResult
  {
    private readonly DsECaptureState state;
    private readonly IUnknowns values;

    internal CaptureResult(DsECaptureState state, IUnknowns values)
    {
      this.state = state;
      this.values = values;
    }

    public DsECaptureState GetCaptureState() { return state; }
    public IUnknowns GetValues() { return values; }
  }

  internal class Unknowns : List<object>, IUnknowns
  {
  }

  /// <summary>Which trigger a capture result of the real-time platform reports.</summary>
  public enum DsECaptureState
  {
    /// <summary>Neither trigger occurred in this result.</summary>
    NoTriggerOccured = 0,
    StartTriggerOccured = 1,
    StopTriggerOccured = 2
  }

  /// <summary>The edge of a trigger variable on the real-time platform (the plug-in casts 1 and 2).</summary>
  public enum DsETriggerConditionType
  {
    /// <summary>The variable falls below the trigger value.</summary>
    FallingEdge = 1,
    /// <summary>The variable rises above the trigger value.</summary>
    RisingEdge = 2
  }

  /// <summary>The kind of real-time platform.</summary>
  public enum DsEPlatformKind
  {
    pfkUndefined = 0,
    /// <summary>A prototyping system (PHS hardware).</summary>
    pfkPrototyping = 1,
    /// <summary>SCALEXIO.</summary>
    pfkSMART = 2,
    /// <summary>VEOS (PC-based).</summary>
    pfkVEOS = 3
  }
}
