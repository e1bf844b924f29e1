// Stand-in for the host program's help (torneTec.Common.HelpAccess): it keeps the topics asked for; there is no
// help viewer here.
using System.Collections.Generic;

namespace torneTec.Common.HelpAccess
{
  public interface IHelpManager
  {
    void DisplayHelp(string helpFile, int topicId);
    void DisplayHelp(string helpFile, int topicId, HelpCommands command, int windowHandle);
  }

  public enum HelpCommands
  {
    eContents,
    HelpContext,
    Topic
  }

  /// <summary>The host's help: it records the topics that were asked for.</summary>
  public class HelpManager : IHelpManager
  {
    public List<int> Topics { get; } = new List<int>();
    public void DisplayHelp(string helpFile, int topicId) { Topics.Add(topicId); }
    public void DisplayHelp(string helpFile, int topicId, HelpCommands command, int windowHandle) { Topics.Add(topicId); }
  }
}
