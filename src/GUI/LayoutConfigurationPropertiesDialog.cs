/*
 * Code-behind for a WPF properties dialog whose view model is passed in and set as its
 * DataContext. The view model's Close event ends the dialog with a true result, and context help
 * is forwarded to the view model's HelpCommand. On load, focus goes to the name box, or to the
 * author box when the name box is disabled. Spin edits push their value to the bound source.
 */
using System;
using System.Windows;

using torneTec.ModelDesk.BaseLibraries.Controls;

using DevExpress.Xpf.Editors;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    /// <summary>
    /// Interaction logic for LayoutConfigurationPropertiesDialog.xaml
    /// </summary>
    public partial class LayoutConfigurationPropertiesDialog
    {
        public LayoutConfigurationPropertiesDialog(VMLayoutConfigurationPropertiesDialog viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;

            viewModel.Close += ViewModel_Close;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The help hook is attached once the window's source has been initialized.
            BaseDialogViewer.SetContextHelpHandler(this, ShowHelp);
        }

        private void ShowHelp()
        {
            // When the DataContext is not a VMPropertiesDialogBase, a help request does nothing.
            if (DataContext != null && DataContext is VMPropertiesDialogBase)
                ((VMPropertiesDialogBase)DataContext).HelpCommand.Execute(null);
        }

        private void ViewModel_Close(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (txtName.IsEnabled)
            {
                txtName.Focus();
                return;
            }
            txtAuthor.Focus();
        }

        private void OnSpin(object sender, SpinEventArgs e)
        {
            // The source update is queued on the dispatcher, so it runs after the current spin
            // handling has finished.
            Dispatcher?.BeginInvoke(() =>
            {
                ((SpinEdit)sender).GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateSource();
            });
        }
    }
}
