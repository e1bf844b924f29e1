// Stand-in for the host program's torneTec.Common.Serialization (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.Serialization
{
  public interface IDSSerialize
  {

  }
}
