using torneTec.Common.MessageHandler;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>
  /// The plug-in's access to the host's message handler: messages, questions, message groups and
  /// the debug log file.
  /// </summary>
  public interface IMessageWrapperExt
  {
    /// <summary>
    /// Whether the plug-in runs without a user (automation): questions are then answered with the
    /// caller's default and nothing waits for the user.
    /// </summary>
    bool IsAutomated { get; set; }

    /// <summary>Where the following messages go, until <see cref="ResetMessageDisplayType"/>.</summary>
    MessageDisplayType MessageDisplayType { get; set; }

    /// <summary>Whether <see cref="LogfileWriteLine"/> writes the debug log file.</summary>
    bool LogToFileEnabled { get; set; }

    /// <summary>Restores the default <see cref="MessageDisplayType"/>.</summary>
    void ResetMessageDisplayType();

    /// <summary>
    /// Submits a message with the standard buttons; a question not shown is answered Yes, any other
    /// message OK.
    /// </summary>
    DialogResultCode Submit(Message message);

    /// <summary>Submits a message with the standard buttons and the answer used when it is not shown.</summary>
    DialogResultCode Submit(Message message, DialogResultCode defaultResult);

    /// <summary>Submits a message with the given buttons and the answer used when it is not shown.</summary>
    DialogResultCode Submit(Message message, MessageOptions options, DialogResultCode defaultResult);

    /// <summary>
    /// Opens a message group headed by <paramref name="message"/>: the messages written until
    /// <see cref="CloseLastMessageGroup"/> are collected under the heading.
    /// </summary>
    void OpenMessageGroup(Message message);

    /// <summary>Closes the last opened message group and writes it out.</summary>
    void CloseLastMessageGroup();

    /// <summary>Writes a line to the debug log file when <see cref="LogToFileEnabled"/> is set.</summary>
    void LogfileWriteLine(string line);
  }
}
