// Stand-in for the host program's variable access (torneTec.Common.VariableAccessLib): the layouter's instruments
// ask the registered provider (the plug-in) to resolve and connect the variables dropped on them.
using System;
using System.Collections.Generic;
using torneTec.ValueStoreKernelLib3;

namespace torneTec.Common.VariableAccessLib
{
  /// <summary>A variable as the layouter knows it.</summary>
  public interface IVaVariableInfo
  {
    string UniqueName { get; }
    string VariableName { get; }
    string VariablePath { get; }
  }

  /// <summary>Resolves and connects variables for the layouter's instruments.</summary>
  public interface IVaVariableProvider
  {
    IVaVariableInfo ResolveVariable(Guid measurementId, string signalPath);
    ValueStoreClass ConnectVariable(IVaVariableInfo variableInfo);
    event EventHandler ValuesChanged;
    event EventHandler DataTransmissionCompleted;
  }

  /// <summary>The host's registry of variable providers.</summary>
  public static class VaVariableAccessService
  {
    private static readonly List<IVaVariableProvider> providers = new List<IVaVariableProvider>();

    public static IList<IVaVariableProvider> Providers { get { return providers.AsReadOnly(); } }

    public static void Register(IVaVariableProvider provider)
    {
      if (!providers.Contains(provider)) providers.Add(provider);
    }

    public static void Unregister(IVaVariableProvider provider)
    {
      providers.Remove(provider);
    }
  }
}
