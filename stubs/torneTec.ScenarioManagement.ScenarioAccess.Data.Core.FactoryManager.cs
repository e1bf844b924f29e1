// Stand-in for the host program's factory manager (torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager):
// one registry of factories by their interface type.
using System;
using System.Collections.Generic;
using torneTec.Scenario.Algorithms.FactoryManager.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager
{
  public interface IFactoryManager
  {
    T GetFactory<T>();
  }

  public class FactoryManager : IFactoryManagerInternal
  {
    private static readonly FactoryManager instance = new FactoryManager();
    private readonly Dictionary<Type, object> factories = new Dictionary<Type, object>();

    public static IFactoryManager Instance { get { return instance; } }

    public T GetFactory<T>()
    {
      object factory;
      if (!factories.TryGetValue(typeof(T), out factory))
      {
        throw new InvalidOperationException("No factory registered for " + typeof(T).FullName);
      }
      return (T)factory;
    }

    public void AddFactory<T>(T factory, bool overwriteExisting)
    {
      if (overwriteExisting || !factories.ContainsKey(typeof(T)))
      {
        factories[typeof(T)] = factory;
      }
    }
  }
}
