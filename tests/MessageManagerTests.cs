/*
 * Checks that a message manager in automated mode answers a question with the default the caller
 * passes, without asking.
 */
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerMessages;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  public class MessageManagerTests
  {
    public MessageManagerTests()
    {
      // xUnit builds a new instance for each test, so prompting is off before every test runs.
      MessageHandler.Interactive = false;
    }

    [Fact]
    public void AutomatedQuestionIsAnsweredWithTheCallersDefault()
    {
      var manager = new MessageManager { IsAutomated = true };

      DialogResultCode answer = manager.Submit(new IDS_EXISTING_FILE_OVERWRITE("layout", "L1.lay"), DialogResultCode.No);

      Assert.Equal(DialogResultCode.No, answer);
    }
  }
}
