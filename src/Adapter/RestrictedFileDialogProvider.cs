using torneTec.ModelDesk.PlotManagerInterfaces;
using System;
using torneTec.Common;
using System.IO;
using System.Windows.Forms;
using torneTec.ModelDesk.PlotManager.Properties;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// RestrictedFileDialogProvider is a provider of an Unmanaged RestrictedFileDialog in torneTec.Common
    /// </summary>
    public class RestrictedFileDialogProvider : IRestrictedFileDialogProvider, IDisposable
    {
        /// <summary>
        /// Reference to the SerializationHelper. The RestrictedFileDialog provider must provide some functionality of the serialization help.
        /// Without the serialization helper, this provider cannot build any file paths.
        /// </summary>
        ISerializationHelper m_SerializationHelper;

        /// <summary>
        /// Constructor of this class
        /// </summary>
        /// <param name="serializationHelper">The SerializationHelper, that is used by this provider</param>
        public RestrictedFileDialogProvider(ISerializationHelper serializationHelper)
        {
            this.m_SerializationHelper = serializationHelper;
        }

        /// <summary>
        /// Opens a restricted file dialog for opening a file of the specific fileType (FileTypes)
        /// </summary>
        /// <param name="fileType">The FileTypes type of the file to open</param>
        /// <returns>The file path of the selected file</returns>
        public string OpenRestrictedFileDialog(FileTypes fileType)
        {
            string resultFilePath = null;
            string fileExtension = null;
            // Without the serialization helper no root path can be built, so null is returned and
            // no dialog is shown.
            if (m_SerializationHelper != null)
            {
                // The root folder depends on the file type and is resolved in the application
                // context scope, so each type opens in its own prepared folder.
                string rootPath = this.m_SerializationHelper.GenerateAbsoluteFilePath(fileType, null, null, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.ApplicationContext);
                //initialize the restricted file dialog of torneTec common (DSCRestrictedFileDialogWrapper)
                DSCRestrictedFileDialogWrapper fileDialog = new DSCRestrictedFileDialogWrapper();

                //configure the file dialog
                if (fileType == FileTypes.Layout)
                {
                    fileDialog.CreateFileDialog(true, Properties.Resources.IDS_FILE_LAYOUT, false, "Load layout...");
                    fileExtension = ".lay";
                }
                else if (fileType == FileTypes.LayoutConfiguration)
                {
                    fileDialog.CreateFileDialog(true, Properties.Resources.IDS_FILE_LAYOUTCONFIGURATION, false, "Load configuration...");
                    fileExtension = ".xml";
                }
                else if (fileType == FileTypes.Measurement)
                {
                    fileDialog.CreateFileDialog(true, Properties.Resources.IDS_FILE_MAT_FILTER, false, "Load measurement...");
                    fileExtension = ".mat";
                }
                else if (fileType == FileTypes.TriggerLayoutConfiguration)
                {
                    fileDialog.CreateFileDialog(true, Properties.Resources.IDS_FILE_TRIGGER, false, "Load trigger...");
                    fileExtension = ".xml";
                }
                else if (fileType == FileTypes.TriggerLayoutSettings)
                {
                    fileDialog.CreateFileDialog(true, Properties.Resources.IDS_FILE_TRIGGER, false, "Load trigger...");
                    fileExtension = ".xml";
                }


                //configure the root directory of the file dialog
                if (rootPath != null)
                {
                    // The dialog is restricted to this folder, so it is created first when
                    // missing; CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(rootPath))
                    {
                        Directory.CreateDirectory(rootPath);
                    }
                    fileDialog.SetDocumentRoot(rootPath);

                    //open the file dialog
                    DialogResult result = fileDialog.ShowDialog();

                    //return the path of the selected file
                    if ((DialogResult.OK == result) && (fileDialog.SelectedFiles != null && fileDialog.SelectedFiles.Count != 0) && m_SerializationHelper.CheckExtension(fileDialog.SelectedFiles[0].ToString(), fileExtension))
                    {
                        resultFilePath = fileDialog.SelectedFiles[0].ToString();
                    }
                }
            }
            //if no helper, resultFilePath stays null
            return resultFilePath;
        }

        /// <summary>
        /// Opens a restricted file dialog for saving a file of the specific fileType (FileTypes)
        /// </summary>
        /// <param name="fileType">The FileTypes type of the file to save</param>
        /// <returns>The file path of the selected file</returns>
        public string SaveRestrictedFileDialog(FileTypes fileType)
        {
            // Null is returned when the helper is missing, the dialog is cancelled or nothing is
            // selected.
            if (m_SerializationHelper != null)
            {
                //generate the root path and file extension for the restricted file dialog
                string rootPath = this.m_SerializationHelper.GenerateAbsoluteFilePath(fileType, null, null, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.ApplicationContext);
                string fileExtension = null;

                //initialize the restricted file dialog
                DSCRestrictedFileDialogWrapper fileDialog = new DSCRestrictedFileDialogWrapper();

                //initialize the file dialog
                if (fileType == FileTypes.Layout)
                {
                    fileDialog.CreateFileDialog(false, Properties.Resources.IDS_FILE_LAYOUT, false, "Save layout...");
                    fileExtension = ".lay";
                }
                else if (fileType == FileTypes.LayoutConfiguration)
                {
                    fileDialog.CreateFileDialog(false, Properties.Resources.IDS_FILE_LAYOUTCONFIGURATION, false, "Save configuration...");
                    fileExtension = ".xml";
                }
                else if (fileType == FileTypes.Measurement)
                {
                    fileDialog.CreateFileDialog(false, Properties.Resources.IDS_FILE_MAT_FILTER, false, "Save measurement...");
                    fileExtension = ".mat";
                }
                else if (fileType == FileTypes.TriggerLayoutConfiguration)
                {
                    fileDialog.CreateFileDialog(false, Properties.Resources.IDS_FILE_TRIGGER, false, "Save trigger...");
                    fileExtension = ".xml";
                }
                else if (fileType == FileTypes.TriggerLayoutSettings)
                {
                    fileDialog.CreateFileDialog(false, Properties.Resources.IDS_FILE_TRIGGER, false, "Save trigger...");
                    fileExtension = ".xml";
                }

                //configure the root directory of the file dialog
                if (rootPath != null)
                {
                    // Same rule as in the open dialog: the restricted root must exist before the
                    // dialog can be rooted in it.
                    if (!Directory.Exists(rootPath))
                    {
                        Directory.CreateDirectory(rootPath);
                    }
                    fileDialog.SetDocumentRoot(rootPath);

                    //open the file dialog
                    DialogResult result = fileDialog.ShowDialog();

                    //return the path of the selected file
                    if ((DialogResult.OK == result) && (fileDialog.SelectedFiles != null && fileDialog.SelectedFiles.Count != 0))
                    {
                        if (m_SerializationHelper.CheckExtension(fileDialog.SelectedFiles[0].ToString(), fileExtension))
                        {
                            return fileDialog.SelectedFiles[0].ToString();
                        }
                        else if (fileExtension != null)
                        {
                            // The extension is appended only when the name does not already pass
                            // CheckExtension, so "plot" becomes "plot.lay" for a layout while
                            // "plot.lay" stays unchanged.
                            return fileDialog.SelectedFiles[0].ToString() + fileExtension;
                        }
                    }
                }
            }
            //if no return happened, null is returned
            return null;
        }
      
        #region IDisposable Members

        /// <summary>
        /// Only the helper reference is released; afterwards both dialog methods return null
        /// without showing a dialog.
        /// </summary>
        public void Dispose()
        {
           this.m_SerializationHelper = null;
        }

        #endregion
    }
}
