// Stand-in for the host program's torneTec.ModelDesk.ModelDeskNXFrameAccess.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ModelDeskNXFrameAccess.Interfaces
{
  public interface IMNXModelDeskComponentAccess
  {
    void Register(object component, string name);
  }
}
