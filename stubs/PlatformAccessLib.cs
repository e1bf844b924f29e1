// Stand-in for the host program's PlatformAccessLib (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace PlatformAccessLib
{
  public interface IDsPlatformConfiguration
  {
    bool ConnectToApplication(string fullPath);
    bool LoadApplication(string fullPath, bool arg1, bool arg2);
  }

  public class PlatformInfo : IDsPlatformInfo
  {
    public DsEPlatformKind PlatformKind { get; }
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

  public interface IDsPlatformAccessor
  {
    bool IsValid();
    PlatformAccessLib.IDsVariableReader ReadAccess { get; }
    PlatformAccessLib.IDsVariableReaderConfiguration ReaderConfiguration { get; }
    IDsPlatformConfiguration Configuration { get; }
  }

  public class PlatformAccessor : IDsPlatformAccessor
  {
    public bool IsValid() { throw new System.NotImplementedException(); }
    public PlatformAccessLib.IDsVariableReader ReadAccess { get; set; }
    public PlatformAccessLib.IDsVariableReaderConfiguration ReaderConfiguration { get; set; }
    public IDsPlatformConfiguration Configuration { get; }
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

  public interface IDsTriggerConfiguration
  {
    bool Active { get; set; }
    void AddTriggerVariable(string fullPath, PlatformAccessLib.DsETriggerConditionType conditionType, double triggerValue);
    double Delay { get; set; }
    double Timeout { get; set; }
  }

  public class TriggerConfiguration : IDsTriggerConfiguration
  {
    public bool Active { get; set; }
    public double Delay { get; set; }
    public double Timeout { get; set; }
    public void AddTriggerVariable(string fullPath, PlatformAccessLib.DsETriggerConditionType conditionType, double triggerValue) { throw new System.NotImplementedException(); }
  }

  public interface IDsCaptureResult
  {
    PlatformAccessLib.DsECaptureState GetCaptureState();
    IUnknowns GetValues();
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
