// Stand-in for the host program's torneTec.Visualization.Automation (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Visualization.Automation
{
  public delegate void ConnectionEventHandler(object sender, object connectionObject, string propertyName, object variable);

  public interface IViConnectableInstrumentEvents
  {
    event ConnectionEventHandler ConnectionAdded;
    event ConnectionEventHandler ConnectionDeleting;
  }
}
