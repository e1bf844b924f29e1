// Stand-in for the host program's torneTec.ModelDesk.ModelDeskNXFrameAccess (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.ModelDeskNXFrameAccess
{
  public class ModelDeskComponentAccess : torneTec.ModelDesk.ModelDeskNXFrameAccess.Interfaces.IMNXModelDeskComponentAccess
  {
    public void Register(object component, string name) { throw new System.NotImplementedException(); }
  }
}
