// Stand-in for the host program's MATLAB connection client (torneTec.CmnDSMLConClientDotNet).
// MATLAB is a host program that can't be had here: the connection is a plain stand-in.
using System;
using System.Collections.Generic;

namespace torneTec.CmnDSMLConClientDotNet
{
  /// <summary>A connection to a running MATLAB.</summary>
  public interface IMatlabAccess
  {
    string Execute(string command, bool displayOutput, bool returnOutput);
    bool IsMatlabAlive(bool showMessage);
    void IsMUMatlabOpen(ref bool isOpen);
    void CloseMatlab(bool force);
  }

  /// <summary>Creates connections to the MATLAB of an installation.</summary>
  public interface IMatlabConnectionCreator
  {
    IMatlabAccess CreateConnection(string installationRoot);
  }

  /// <summary>The entry point of the MATLAB connection client.</summary>
  public class MatlabConnection
  {
    public IMatlabConnectionCreator GetMatlabConnectionCreator() { return new MatlabConnectionCreator(); }
  }

  internal class MatlabConnectionCreator : IMatlabConnectionCreator
  {
    public IMatlabAccess CreateConnection(string installationRoot) { return new MatlabSession(); }
  }

  /// <summary>A MATLAB session: it keeps the commands it was given.</summary>
  internal class MatlabSession : IMatlabAccess
  {
    private bool open = true;
    internal readonly List<string> Commands = new List<string>();
    public string Execute(string command, bool displayOutput, bool returnOutput) { Commands.Add(command); return string.Empty; }
    public bool IsMatlabAlive(bool showMessage) { return open; }
    public void IsMUMatlabOpen(ref bool isOpen) { isOpen = open; }
    public void CloseMatlab(bool force) { open = false; }
  }
}
