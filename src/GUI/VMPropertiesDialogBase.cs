using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.Controls;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    /// <summary>
    /// ViewModel for a properties dialog
    /// </summary>
    public abstract partial class VMPropertiesDialogBase : VMBase, IDataErrorInfo
    {
        /// <summary>
        /// Current dialog title
        /// </summary>
        private string dialogTitle;

        /// <summary>
        /// Name of the Configuration
        /// </summary>
        private string name;

        /// <summary>
        /// Author of the Configuration
        /// </summary>
        private string author;

        /// <summary>
        /// Comment of the Configuration
        /// </summary>
        private string comment;

        /// <summary>
        /// Identify how the dialog will appear
        /// </summary>
        private PropertiesDialogUsageType dialogUsageType;

        /// <summary>
        /// Serializationhelper to create file paths
        /// </summary>
        private ISerializationHelper serializationHelper;

        /// <summary>
        /// Message Wrapper
        /// </summary>
        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// Save command
        /// </summary>
        private ICommand saveCommand;

        /// <summary>
        /// Help command
        /// </summary>
        private ICommand helpCommand;

        /// <summary>
        /// Initializes a new instance of the VMPropertiesDialogBase class.
        /// </summary>
        /// <param name="serializationHelper">The Modeldesk serializer helper</param>
        /// <param name="projectManagerAdapter">The Modeldesk project manager adapter</param>
        /// <param name="messageWrapper">The Modeldesk message wrapper</param>
        public VMPropertiesDialogBase(ISerializationHelper serializationHelper, IMDLDProjectManagerAdapter projectManagerAdapter, IMessageWrapperExt messageWrapper, PropertiesDialogUsageType dialogUsageType)
        {
            this.dialogTitle = Properties.Resources.IDS_TITLE_CONFIGURATION_PROPERTIES;
            this.name = string.Empty;
            this.author = string.Empty;
            this.comment = string.Empty;
            this.serializationHelper = serializationHelper;
            this.projectManagerAdapter = projectManagerAdapter;
            this.messageWrapper = messageWrapper;
            this.dialogUsageType = dialogUsageType;
            // The name can only be typed in when a new item is being created. In every other usage
            // type it stays read-only.
            this.IsNameEditable = dialogUsageType == PropertiesDialogUsageType.CreateNew;
            this.IsAuthorEditable = true;
            this.IsCommentEditable = true;
            // Save uses a wrapper that checks CanExecuteSave again before running, so derived
            // classes only implement ExecuteSave.
            this.saveCommand = new ICommandImpl(this.ExecuteSaveInternal, this.CanExecuteSave);
            this.helpCommand = new ICommandImpl(this.ExecuteHelp);

            // Assigned through the property so bound views are notified. Callers can still
            // overwrite it afterwards, as the properties dialog does.
            this.Author = Environment.UserName;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the current dialog title.
        /// If set changes are posted via NotifiyPropertyChanged.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return this.dialogTitle;
            }

            set
            {
                this.dialogTitle = value;
                this.FirePropertyChangedEvent("DialogTitle");
            }
        }

        /// <summary>
        /// Gets what kind of usage the given dialog has. Default the PropertyDialog is used for creation of a new item.
        /// </summary>
        protected PropertiesDialogUsageType DialogUsageType
        {
            get
            {
                return dialogUsageType;
            }
        }

        /// <summary>
        /// Gets and sets the current Name of this configuration.
        /// If a value is set changes are posted via NotifiyPropertyChangedEvent.
        /// The name is checked for invalid character and whitespaces
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Any directory part and the last extension are dropped before storing, e.g.
                // "plots/MyConfig.xml" becomes "MyConfig". A dotted name such as "a.b" is cut to
                // "a".
                this.name = System.IO.Path.GetFileNameWithoutExtension(value);
                this.FirePropertyChangedEvent("Name");
            }
        }

        /// <summary>
        /// Gets or sets the author of the project
        /// If a value is set changes are posted via NotifiyPropertyChanged.
        /// </summary>
        public string Author
        {
            get
            {
                return this.author;
            }

            set
            {
                this.author = value;
                this.FirePropertyChangedEvent("Author");
            }
        }

        /// <summary>
        /// Gets or sets the comment of this configuration.
        /// If a value is set changes are posted via NotifiyPropertyChangedEvent.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                this.comment = value;
                this.FirePropertyChangedEvent("Comment");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the name is editable.
        /// </summary>
        public bool IsNameEditable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the author is editable.
        /// </summary>
        public bool IsAuthorEditable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the comment is editable.
        /// </summary>
        public bool IsCommentEditable { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the Save command.
        /// </summary>
        public ICommand OkCommand
        {
            get { return this.saveCommand; }
        }

        /// <summary>
        /// Gets the Help command.
        /// </summary>
        public ICommand HelpCommand
        {
            get { return this.helpCommand; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if the file already exists.
        /// </summary>
        /// <param name="fileType">The file type.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="fileUserType">The file user type.</param>
        /// <returns> False if the file already exist and the user decides on overriding or whether or not.</returns>
        protected bool CheckFile(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string fileName, string fileExtension, string fileUserType)
        {
            bool status = true;
            // The target is always resolved in the project user scope, whatever the caller's own
            // context.
            string completeFilePath = this.serializationHelper.GenerateAbsoluteFilePath(fileType, fileName, fileExtension, ScopeType.ProjectUser);

            if (File.Exists(completeFilePath))
            {
                // The directory is scanned rather than trusting File.Exists, because Windows paths
                // match case-insensitively. Only the listing reveals how the stored name is
                // actually cased.
                foreach (string filename in Directory.GetFiles(Path.GetDirectoryName(completeFilePath)))
                {
                    if (Path.GetFileName(filename).ToLower() == Path.GetFileName(completeFilePath).ToLower())
                    {
                        // The stored name matches exactly, including case. The user decides
                        // whether to overwrite, and only an explicit No blocks the save.
                        if (Path.GetFileName(filename) == Path.GetFileName(completeFilePath))
                        {
                            if (this.messageWrapper.Submit(new IDS_EXISTING_FILE_OVERWRITE(fileUserType, fileName + fileExtension)) == (DialogResultCode)System.Windows.Forms.DialogResult.No)
                            {
                                status = false;
                            }
                            else
                            {
                                status = true;
                            }
                        }
                        else
                        {
                            // The names differ only in case. The user is told and the save is
                            // refused, with no overwrite offered.
                            this.messageWrapper.Submit(new IDS_CREATED_NEW_FILE_FAILED_CASE_SENSITIVE(fileUserType, fileName + fileExtension));
                            status = false;
                        }
                    }
                }
            }
            else
            {
                // No file exists yet, so nothing can conflict.
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">If true, the object is disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // References are dropped so this view model no longer holds on to the shared
                // services. It must not be used after disposal.
                this.serializationHelper = null;
                this.projectManagerAdapter = null;
                this.messageWrapper = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This could be overriden by subclasses to decide whether execution could be done.
        /// Per default, execution could be done if the name is not empty.
        /// </summary>
        /// <param name="parameter">Any parameter.</param>
        /// <returns>True, if execution could be done.</returns>
        protected virtual bool CanExecuteSave(object parameter)
        {
            // Saving needs a non-blank name that also passes the Name validation in the indexer
            // below.
            return !string.IsNullOrWhiteSpace(this.Name) && string.IsNullOrWhiteSpace(this["Name"]);
        }

        /// <summary>
        /// Internal function to allow execution of the real execute method.
        /// </summary>
        /// <param name="parameter">Any type of parameter.</param>
        private void ExecuteSaveInternal(object parameter)
        {
            // The command can be invoked without the UI querying CanExecute first, so the
            // condition is checked again here.
            if (this.CanExecuteSave(parameter))
            {
                this.ExecuteSave(parameter);
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Gets a string with an error message or null if no errors occured.
        /// </summary>
        public string Error
        {
            get
            {
                // The dialog-level error only reflects the Name check. Any non-null Name error
                // turns into the generic correction message.
                if (this["Name"] == null)
                {
                    return null;
                }

                return Properties.Resources.PropertiesDialog_Error_CorrectValues;
            }
        }

        /// <summary>
        /// Gets an error message for the given column or null if no error occured.
        /// This function is called by the WPF framework.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>Error string or null.</returns>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    // Characters that are invalid in file names are rejected because the name
                    // becomes part of a file path.
                    if (this.Name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                    {
                        return Properties.Resources.PropertiesDialog_Error_Name_InvalidChars;
                    }

                    // Only a leading space is rejected. Trailing spaces and other leading
                    // whitespace pass this check.
                    if (this.Name.StartsWith(" "))
                    {
                        return Properties.Resources.PropertiesDialog_Error_Name_Whitespace;
                    }

                    return null;
                }

                // Every column other than Name is always reported as valid.
                return null;
            }
        }

        /// <summary>
        /// Submit functions which saves the dialogs context.
        /// </summary>
        /// <param name="parameter">Is not used</param>
        protected abstract void ExecuteSave(object parameter);

        /// <summary>
        /// Show help page function.
        /// </summary>
        /// <param name="parameter">Is not used</param>
        protected abstract void ExecuteHelp(object parameter);

        #endregion
    }
}
