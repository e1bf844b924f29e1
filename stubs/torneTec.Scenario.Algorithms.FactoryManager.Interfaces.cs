// Stand-in for the host program's torneTec.Scenario.Algorithms.FactoryManager.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Scenario.Algorithms.FactoryManager.Interfaces
{
  public interface IFactoryManagerInternal : torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.IFactoryManager
  {
    void AddFactory<T>(T factory, bool overwriteExisting);
  }
}
