/*
 * Hosts a view model as the dialog's data context and closes the dialog with a true result when
 * that view model raises its Close event. Context help is routed to the view model's help command.
 * On load, focus goes to the name box, or to the author box when the name box is disabled.
 */
namespace torneTec.ModelDesk.PlotManager.GUI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using global::DevExpress.Xpf.Editors;
    using torneTec.ModelDesk.BaseLibraries.Controls;

    public partial class PropertiesDialog : Window
    {
        public PropertiesDialog(VMPropertiesDialog viewModel)
        {
            // Required to initialize variables
            InitializeComponent();

            this.DataContext = viewModel;
            // After this subscription, any Close raised by the view model ends the dialog through
            // ViewModel_Close with DialogResult set to true.
            viewModel.Close += this.ViewModel_Close;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The help handler is registered once the window source is initialized, after the base
            // call has run.
            BaseDialogViewer.SetContextHelpHandler(this, this.ShowHelp);
        }

        private void ShowHelp()
        {
            // Help runs only when the data context is a VMPropertiesDialogBase; any other context,
            // or none, makes the request do nothing.
            if (this.DataContext != null && this.DataContext is VMPropertiesDialogBase)
            {
                (this.DataContext as VMPropertiesDialogBase).HelpCommand.Execute(null);
            }
        }

        private void ViewModel_Close(object sender, EventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the author box when the name box is disabled, so that keyboard input
            // lands in an enabled field.
            if (this.txtName.IsEnabled == false)
            {
                this.txtAuthor.Focus();
            }
            else
            {
                this.txtName.Focus();
            }
        }
    }
}
