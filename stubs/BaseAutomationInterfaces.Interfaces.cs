// Stand-in for the host program's BaseAutomationInterfaces.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace BaseAutomationInterfaces.Interfaces
{
  public interface IPlotManagerAutomationServices
  {
    void Activate(string layoutConfiguration);
    object AutomationWrapper { get; }
  }
}
