// Stand-in for the host program's message handler (torneTec.Common.MessageHandler): the message base
// class, the answer and option codes, and the handler that shows a message or answers it for the user.
using System.Collections.Generic;
using System.Windows.Forms;

namespace torneTec.Common.MessageHandler
{
  /// <summary>
  /// The answer to a message. The values are those of <see cref="DialogResult"/> (and of the Win32
  /// IDOK/IDYES/IDNO codes), so a message box answer converts by a cast.
  /// </summary>
  public enum DialogResultCode
  {
    /// <summary>No answer.</summary>
    None = 0,
    /// <summary>OK.</summary>
    OK = 1,
    Ok = OK,
    DialogResult_OK = OK,
    /// <summary>Cancel.</summary>
    Cancel = 2,
    /// <summary>Yes.</summary>
    Yes = 6,
    YES = Yes,
    drYes = Yes,
    IDYES = Yes,
    /// <summary>No.</summary>
    No = 7,
    IDNO = No,
    /// <summary>Yes, and the same for every following question of the kind.</summary>
    Yes_To_All = 8,
    /// <summary>No, and the same for every following question of the kind.</summary>
    No_To_All = 9,
  }

  /// <summary>
  /// How a message is asked.
  /// </summary>
  public enum MessageOptions
  {
    /// <summary>Yes/No/Cancel for a question, OK for any other message.</summary>
    Default = 0,
    /// <summary>Yes/No for a question, OK for any other message.</summary>
    StandardButton = 1,
    /// <summary>Yes/No/Cancel for a question, OK/Cancel for any other message.</summary>
    OkCancelButton = 2,
    /// <summary>Not asked: the caller's default answer is returned.</summary>
    NoQuestion = 3,
  }

  /// <summary>
  /// The kind of a message.
  /// </summary>
  public enum MessageType
  {
    Information,
    Warning,
    Error,
    Question,
  }

  /// <summary>
  /// Base class of every message given to the message handler.
  /// </summary>
  public abstract class Message
  {
    protected Message(MessageType type, string text)
    {
      Type = type;
      Text = text;
    }

    /// <summary>The kind of the message.</summary>
    public MessageType Type { get; }

    /// <summary>The text shown to the user.</summary>
    public string Text { get; }

    public override string ToString() => Text;
  }

  /// <summary>
  /// The host's message handler: shows messages to the user and keeps its output window.
  /// </summary>
  public static class MessageHandler
  {
    private const string Caption = "ModelDesk";

    /// <summary>
    /// Whether messages may be shown in a message box. Tests and runs without a user turn it off;
    /// messages are then answered with the caller's default
    /// (a question: with the next of <see cref="Answers"/>, if any). (Environment.UserInteractive can't
    /// tell: Mono always reports false.)
    /// </summary>
    public static bool Interactive { get; set; } = true;

    /// <summary>The answers of the next questions asked while not <see cref="Interactive"/>, in order (instead of a user).</summary>
    public static Queue<DialogResultCode> Answers { get; } = new Queue<DialogResultCode>();

    /// <summary>The output window: every line written and every message shown or answered.</summary>
    public static List<string> Lines { get; } = new List<string>();

    /// <summary>
    /// Writes a line to the output window.
    /// </summary>
    public static void Write(string line)
    {
      lock (Lines)
      {
        Lines.Add(line);
      }
    }

    /// <summary>
    /// Shows a message in a message box and returns the user's answer. When automated, asked with
    /// <see cref="MessageOptions.NoQuestion"/> or not <see cref="Interactive"/>, the caller's
    /// <paramref name="defaultResult"/> is the answer. Either way the message and its answer are
    /// written to the output window.
    /// </summary>
    public static DialogResultCode Show(Message message, MessageOptions options, DialogResultCode defaultResult, bool automated)
    {
      if (automated || options == MessageOptions.NoQuestion || !Interactive)
      {
        DialogResultCode queued = !automated && options != MessageOptions.NoQuestion && message.Type == MessageType.Question && Answers.Count > 0 ? Answers.Dequeue() : defaultResult;
        Write(message.Type + ": " + message.Text + " -> " + AnswerName(queued));
        return queued;
      }

      MessageBoxButtons buttons = message.Type == MessageType.Question
        ? (options == MessageOptions.StandardButton ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel)
        : (options == MessageOptions.OkCancelButton ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK);
      MessageBoxIcon icon = message.Type switch
      {
        MessageType.Question => MessageBoxIcon.Question,
        MessageType.Error => MessageBoxIcon.Error,
        MessageType.Warning => MessageBoxIcon.Warning,
        _ => MessageBoxIcon.Information,
      };

      var answer = (DialogResultCode)MessageBox.Show(message.Text, Caption, buttons, icon);
      Write(message.Type + ": " + message.Text + " -> " + AnswerName(answer));
      return answer;
    }

    /// <summary>The answer's name (the enum's own ToString may pick any of its aliases).</summary>
    private static string AnswerName(DialogResultCode answer) => answer switch
    {
      DialogResultCode.OK => "OK",
      DialogResultCode.Cancel => "Cancel",
      DialogResultCode.Yes => "Yes",
      DialogResultCode.No => "No",
      DialogResultCode.Yes_To_All => "Yes to all",
      DialogResultCode.No_To_All => "No to all",
      _ => "None",
    };
  }
}
