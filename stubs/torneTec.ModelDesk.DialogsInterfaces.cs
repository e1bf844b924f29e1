// Stand-in for the host program's torneTec.ModelDesk.DialogsInterfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.DialogsInterfaces
{
  public interface IBaseDialogViewer
  {
    bool? ShowDialog(System.Windows.Window dialog);
  }

  public interface IBaseDialogViewerFactory
  {
    IBaseDialogViewer Create();
  }

  public class MessageBoxFactoryManager
  {

  }
}
