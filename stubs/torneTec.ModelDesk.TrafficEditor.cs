// Stand-in for the host program's torneTec.ModelDesk.TrafficEditor (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.TrafficEditor
{
  public interface IDsTrafficDataSupply
  {
    void Activate(string itemName);
  }
}
