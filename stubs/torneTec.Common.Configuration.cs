// Stand-in for the host program's torneTec.Common.Configuration (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.Configuration
{
  public interface IEnvironmentAccessor
  {
    string InstallationSetPath { get; }
    string ProductRoot { get; }
    torneTec.Common.Configuration.IReadSettings ReadSettings { get; }
    string TempPath { get; }
  }

  public interface IReadSettings
  {
    bool IsSet(string arg0, string arg1);
    string ReadString(string arg0, string arg1, string empty);
  }
}
