using System;
using System.Collections.Generic;
using System.IO;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManagerMessages
{
  /// <summary>
  /// The plug-in's message manager. It hands the messages to the host's message handler: a message
  /// is shown in a message box (or answered with the caller's default when automated or without a
  /// user) and/or written to the output window, as <see cref="MessageDisplayType"/> says. Written
  /// lines of an open message group are collected under the group's heading and written out when the
  /// group is closed.
  /// </summary>
  public class MessageManager : IMessageWrapperExt
  {
    private const MessageDisplayType DefaultDisplayType = MessageDisplayType.Written | MessageDisplayType.WarningAndError;

    private static readonly string LogFilePath = Path.Combine(Path.GetTempPath(), "PlotManager.log");
    private static readonly object LogFileLock = new object();

    /// <summary>The open message groups, innermost last: each holds its heading and collected lines.</summary>
    private readonly Stack<List<string>> groups = new Stack<List<string>>();

    /// <inheritdoc />
    public bool IsAutomated { get; set; }

    /// <inheritdoc />
    public MessageDisplayType MessageDisplayType { get; set; } = DefaultDisplayType;

    /// <inheritdoc />
    public bool LogToFileEnabled { get; set; }

    /// <inheritdoc />
    public void ResetMessageDisplayType()
    {
      MessageDisplayType = DefaultDisplayType;
    }

    /// <inheritdoc />
    public DialogResultCode Submit(Message message)
    {
      return Submit(message, MessageOptions.StandardButton,
        message.Type == MessageType.Question ? DialogResultCode.Yes : DialogResultCode.OK);
    }

    /// <inheritdoc />
    public DialogResultCode Submit(Message message, DialogResultCode defaultResult)
    {
      return Submit(message, MessageOptions.StandardButton, defaultResult);
    }

    /// <inheritdoc />
    public DialogResultCode Submit(Message message, MessageOptions options, DialogResultCode defaultResult)
    {
      MessageDisplayType display = MessageDisplayType;
      if (IsShown(message.Type, display))
      {
        return MessageHandler.Show(message, options, defaultResult, IsAutomated);
      }

      if ((display & (MessageDisplayType.Written | MessageDisplayType.InformationControl)) != 0)
      {
        string line = FormatLine(message, display);
        if ((display & MessageDisplayType.Forwarded) != 0)
        {
          MessageHandler.Write(line);
        }
        else
        {
          WriteLine(line);
        }
      }
      return defaultResult;
    }

    /// <inheritdoc />
    public void OpenMessageGroup(Message message)
    {
      lock (groups)
      {
        groups.Push(new List<string> { FormatLine(message, MessageDisplayType) });
      }
    }

    /// <inheritdoc />
    public void CloseLastMessageGroup()
    {
      List<string> group;
      lock (groups)
      {
        if (groups.Count == 0)
        {
          return;
        }
        group = groups.Pop();
      }

      // The heading stays in place, the collected lines are indented below it.
      for (int i = 0; i < group.Count; i++)
      {
        WriteLine(i == 0 ? group[i] : "  " + group[i]);
      }
    }

    /// <inheritdoc />
    public void LogfileWriteLine(string line)
    {
      if (!LogToFileEnabled)
      {
        return;
      }
      lock (LogFileLock)
      {
        File.AppendAllText(LogFilePath, line + Environment.NewLine);
      }
      MessageHandler.Write(line);
    }

    /// <summary>
    /// Whether a message of the type is shown in a message box: never when NotDisplayed; always with
    /// TaskDialog; questions always; warnings and errors with WarningAndError; every type with
    /// EnableInformation.
    /// </summary>
    private static bool IsShown(MessageType type, MessageDisplayType display)
    {
      if ((display & MessageDisplayType.NotDisplayed) != 0)
      {
        return false;
      }
      if ((display & (MessageDisplayType.TaskDialog | MessageDisplayType.EnableInformation)) != 0 || type == MessageType.Question)
      {
        return true;
      }
      return type != MessageType.Information && (display & MessageDisplayType.WarningAndError) != 0;
    }

    private static string FormatLine(Message message, MessageDisplayType display)
    {
      if ((display & MessageDisplayType.IncludeDetails) != 0)
      {
        return message.Type + " " + message.GetType().Name + ": " + message.Text;
      }
      if ((display & MessageDisplayType.NoDetails) != 0)
      {
        return message.Text;
      }
      return message.Type + ": " + message.Text;
    }

    /// <summary>Adds the line to the innermost open group, or writes it to the output window.</summary>
    private void WriteLine(string line)
    {
      lock (groups)
      {
        if (groups.Count > 0)
        {
          groups.Peek().Add(line);
          return;
        }
      }
      MessageHandler.Write(line);
    }
  }
}
