// Stand-in for the host program's control helpers (torneTec.ModelDesk.BaseLibraries.Controls): a command that calls
// delegates, the property-changed base class, and the viewer of WPF dialogs.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace torneTec.ModelDesk.BaseLibraries.Controls
{
  /// <summary>A command that runs the given method, when the given condition allows it.</summary>
  public class ICommandImpl : ICommand
  {
    private readonly Action<object> execute;
    private readonly Func<object, bool> canExecute;

    public ICommandImpl(Action<object> execute, Func<object, bool> canExecute) { this.execute = execute; this.canExecute = canExecute; }

    public ICommandImpl(Action<object> execute) : this(execute, null) { }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) { return canExecute == null || canExecute(parameter); }

    public void Execute(object parameter) { execute(parameter); }
  }

  /// <summary>Raises PropertyChanged for its derived classes.</summary>
  public class NotifyPropertyChangedBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>Shows the WPF dialogs of a component (only on a host with WPF).</summary>
  public static class BaseDialogViewer
  {
    public static bool ShowDialog(System.Windows.Window dialog) { return dialog.ShowDialog() == true; }

    public static void SetContextHelpHandler(System.Windows.Window window, Action helpHandler)
    {
      window.KeyDown += (sender, e) => { if (e.Key == Key.F1) helpHandler(); };
    }
  }
}
