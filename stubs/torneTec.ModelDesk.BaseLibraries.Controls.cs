// Stand-in for the host program's torneTec.ModelDesk.BaseLibraries.Controls (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.BaseLibraries.Controls
{
  public class ICommandImpl : System.Windows.Input.ICommand
  {
    public bool CanExecute(object parameter) { throw new System.NotImplementedException(); }
    public void Execute(object parameter) { }
    public event System.EventHandler CanExecuteChanged;
    public ICommandImpl(/*method group*/System.Delegate executeSaveInternal, /*method group*/System.Delegate canExecuteSave) { }
    public ICommandImpl(/*method group*/System.Delegate executeHelp) { }
  }

  public static class BaseDialogViewer
  {
    public static bool ShowDialog(System.Windows.Window dialog) { throw new System.NotImplementedException(); }
    public static void SetContextHelpHandler(System.Windows.Window window, System.Action helpHandler) { throw new System.NotImplementedException(); }
  }

  public class NotifyPropertyChangedBase : System.ComponentModel.INotifyPropertyChanged
  {
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    protected void OnPropertyChanged(string propertyName) { }
  }
}
