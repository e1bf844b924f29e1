using System;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>
  /// Where the message manager puts the messages it is given. The flags combine; a question that
  /// is not shown gets the caller's default answer.
  /// </summary>
  [Flags]
  public enum MessageDisplayType
  {
    /// <summary>Written as a line to the host's output window.</summary>
    Written = 0x1,
    OUTPUTWINDOW = Written,
    /// <summary>Written to the host's notification area (the host here keeps it in its output window).</summary>
    InformationControl = 0x2,
    NOTIFICATIONWINDOW = InformationControl,
    /// <summary>Shown in a message box that waits for the user, whatever the message's type.</summary>
    TaskDialog = 0x4,
    Synchronous = TaskDialog,
    /// <summary>Never shown in a message box.</summary>
    NotDisplayed = 0x8,
    /// <summary>Warnings, errors and questions are shown in a message box.</summary>
    WarningAndError = 0x10,
    /// <summary>Information messages are shown in a message box too.</summary>
    EnableInformation = 0x20,
    /// <summary>Written at once, also while a message group is open.</summary>
    Forwarded = 0x40,
    /// <summary>The written line is the message text alone, without the message's kind.</summary>
    NoDetails = 0x80,
    /// <summary>The written line names the message's kind and identifier (wins over <see cref="NoDetails"/>).</summary>
    IncludeDetails = 0x100,
    /// <summary>No message box; the message goes to the notification area.</summary>
    NeverMsgBoxDisplayMessageAsTooltip = NotDisplayed | InformationControl,
    /// <summary>No message box while files are read; the message is written to the output window.</summary>
    NoDialogsDuringSerialization = NotDisplayed | Written,
  }
}
