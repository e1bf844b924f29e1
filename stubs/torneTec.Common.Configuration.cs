// Stand-in for the host program's environment and profile settings (torneTec.Common.Configuration).
using System;
using System.Collections.Generic;
using System.IO;

namespace torneTec.Common.Configuration
{
  public interface IEnvironmentAccessor
  {
    string InstallationSetPath { get; }
    string ProductRoot { get; }
    IReadSettings ReadSettings { get; }
    string TempPath { get; }
  }

  public interface IReadSettings
  {
    bool IsSet(string section, string key);
    string ReadString(string section, string key, string defaultValue);
  }

  /// <summary>
  /// The environment of an installation in the given folder (the folder of the host's assemblies by default). Its
  /// profile settings point the plug-in at the schemas installed with it.
  /// </summary>
  public class EnvironmentAccessor : IEnvironmentAccessor, IReadSettings
  {
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

    public EnvironmentAccessor() : this(Path.GetDirectoryName(typeof(EnvironmentAccessor).Assembly.Location)) { }

    public EnvironmentAccessor(string installationPath)
    {
      InstallationSetPath = installationPath;
      ProductRoot = installationPath;
      TempPath = Path.GetTempPath();
      settings["PlotManager\\Config|ConfigFiles"] = Path.DirectorySeparatorChar + "Schemas";
    }

    public string InstallationSetPath { get; }
    public string ProductRoot { get; }
    public string TempPath { get; set; }
    public IReadSettings ReadSettings { get { return this; } }

    public bool IsSet(string section, string key) { return settings.ContainsKey(section + "|" + key); }

    public string ReadString(string section, string key, string defaultValue)
    {
      string value;
      return settings.TryGetValue(section + "|" + key, out value) ? value : defaultValue;
    }
  }
}
