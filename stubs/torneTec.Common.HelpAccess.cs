// Stand-in for the host program's torneTec.Common.HelpAccess (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.HelpAccess
{
  public interface IHelpManager
  {
    void DisplayHelp(string empty, int arg1);
    void DisplayHelp(string empty, int arg1, torneTec.Common.HelpAccess.HelpCommands eContents, int arg3);
  }

  public enum HelpCommands
  {
    eContents,
    HelpContext,
    Topic
  }
}
