// Stand-in for the host program's torneTec.ModelDesk.RoadGenerator (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.RoadGenerator
{
  public interface IDSRoadDataSupply
  {
    void Activate(string newRoadMDFFile);
  }
}
