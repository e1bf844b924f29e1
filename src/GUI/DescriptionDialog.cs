using torneTec.Common.MessageHandler;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManagerInterfaces;
using System;
using System.IO;
using System.Windows.Forms;

namespace torneTec.ModelDesk.PlotManager.GUI
{
  /// <summary>
  /// Description Dialog Class. It show the DescriptionDialog
  /// to type in a Name, the author and description for the file
  /// to create or for the file to show attributes.
  /// </summary>
  public class DescriptionDialog : System.Windows.Forms.Form, IDisposable
  {
    #region Member

    /// <summary>
    /// The selected file type for the create or show information.
    /// </summary>
    private FileTypes m_selectedFileType;

    /// <summary>
    /// Service to generate any file path in a defined directory structure.
    /// </summary>
    private ISerializationHelper m_SerializationHelper;

    /// <summary>
    /// The MDLDProjectManagerAdapter Interface
    /// </summary>
    private IMDLDProjectManagerAdapter m_MDLDProjectManagerAdapter;

    /// <summary>
    /// The MessageWrapper for calling message dialogs.
    /// </summary>
    private IMessageWrapperExt m_MessageWrapper;

    /// <summary>
    /// The usage type of this dialog.
    /// </summary>
    private DescriptionDialogUsageType m_usageType;

    #endregion

    #region Designer Members

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label lblAuthor;
    private System.Windows.Forms.Label lblComment;
    private System.Windows.Forms.TextBox txtAuthor;
    private System.Windows.Forms.TextBox txtDescriptionText;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnHelp;
    private RestrictedTextBox txtName;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DescriptionDialog" /> class.
    /// </summary>
    /// <param name="serializationHelper">The Serialization Helper object.</param>
    /// <param name="mdldProjectManagerAdapter">The Project Manager Adapter.</param>
    /// <param name="messageWrapper">The Message Wrapper reference.</param>
    /// <param name="usageType">The usage type of this dialog.</param>
    public DescriptionDialog(ISerializationHelper serializationHelper, IMDLDProjectManagerAdapter mdldProjectManagerAdapter, IMessageWrapperExt messageWrapper, DescriptionDialogUsageType usageType)
    {
      InitializeComponent();
      // Runs before SetControlProperties attaches txtName_TextChanged, so clearing the fields here
      // never toggles btnOK.
      this.SetContent("", "", "");

      this.m_SerializationHelper = serializationHelper;
      this.m_MDLDProjectManagerAdapter = mdldProjectManagerAdapter;
      this.m_MessageWrapper = messageWrapper;
      // Esc triggers btnCancel.
      this.CancelButton = this.btnCancel;
      this.m_usageType = usageType;
    }

    #region Properties
    /// <summary>
    /// Gets the file name.
    /// </summary>
    /// <value>The file name.</value>
    public string FileName
    {
      get { return this.txtName.Text; }
    }

    /// <summary>
    /// Gets the author.
    /// </summary>
    /// <value>The author.</value>
    public string Author
    {
      get { return this.txtAuthor.Text; }
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
      get { return this.txtDescriptionText.Text; }
    }
    #endregion

    #region Form Events

    /// <summary>
    /// Handles the Click event of the btnCancel control, in which the dialog is closed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Handles the Click event of the btnOK control. 
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnOK_Click(object sender, EventArgs e)
    {
      // Any other usage type leaves the result the button set.
      switch (this.m_usageType)
      {
        //Create New File
        case DescriptionDialogUsageType.CreateNew:
          {
            string name = this.txtName.Text;
            string filePath = string.Empty;

            string extension = string.Empty;
            string message = string.Empty;
            FileTypes fileType = FileTypes.Unknown;
            // Any type other than these four keeps FileTypes.Unknown and an empty extension.
            // Layouts use ".lay"; the other three use ".xml".
            switch (this.m_selectedFileType)
            {
              case FileTypes.LayoutConfiguration:
                extension = ".xml";
                message = Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION;
                fileType = FileTypes.LayoutConfiguration;
                break;
              case FileTypes.Layout:
                extension = ".lay";
                message = Properties.Resources.IDS_USER_TYPE_LAYOUT;
                fileType = FileTypes.Layout;
                break;
              case FileTypes.Trigger:
                extension = ".xml";
                message = Properties.Resources.IDS_USER_TYPE_START_TRIGGER;
                fileType = FileTypes.Trigger;
                break;
              case FileTypes.StopTrigger:
                extension = ".xml";
                message = Properties.Resources.IDS_USER_TYPE_STOP_TRIGGER;
                fileType = FileTypes.StopTrigger;
                break;
            }

            // Only the last name part and the extension come from the user; the helper chooses the
            // directory.
            filePath = this.m_SerializationHelper.GenerateAbsoluteFilePath(fileType, name, extension, ScopeType.Local);
            if (File.Exists(filePath))
            {

              string[] fileEntries = Directory.GetFiles(Path.GetDirectoryName(filePath));

              foreach (var entry in fileEntries)
              {
                // File.Exists ignores letter case, so this scan finds the entry that matched it.
                // An exact match asks whether to overwrite. A match differing only in case is
                // refused.
                if (Path.GetFileName(entry).ToLower() == Path.GetFileName(filePath).ToLower())
                {

                  if (Path.GetFileName(entry) == Path.GetFileName(filePath))
                  {
                    //Filename is already in use. Overwrite?
                    DialogResultCode result = this.m_MessageWrapper.Submit(new IDS_EXISTING_FILE_OVERWRITE(message, (name + extension)));
                    if (result == DialogResultCode.No)
                      this.DialogResult = DialogResult.None;
                    else
                      this.DialogResult = DialogResult.OK;
                  }
                  else
                  {
                    // A name differing from an existing file only in letter case is rejected
                    // rather than overwritten, and the dialog stays open.
                    this.m_MessageWrapper.Submit(new IDS_CREATED_NEW_FILE_FAILED_CASE_SENSITIVE(message, (name + extension)));
                    this.DialogResult = DialogResult.None;
                  }
                }
              }
            }
            else
            {
              // A new name closes the dialog with OK. The caller then reads FileName, Author and
              // Description.
              this.DialogResult = DialogResult.OK;
            }
          }
          break;

        //Show file properties
        case DescriptionDialogUsageType.ShowProperties:
          this.DialogResult = DialogResult.OK;
          break;

        default:
          break;
      }
    }


    /// <summary>
    /// Handles the OnTextChanged event of the txtName control to deactivate the create button as long as no name was typed in.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void txtName_TextChanged(object sender, EventArgs e)
    {
      // A name made only of blanks counts as empty, so OK stays disabled.
      if (this.txtName.Text.Trim() != "")
      {
        this.btnOK.Enabled = true;
      }
      else
      {
        this.btnOK.Enabled = false;
      }
    }

    /// <summary>
    /// Handles the Click event of the btnHelp control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnHelp_Click(object sender, EventArgs e)
    {
      ShowHelp();
    }

    private void DescriptionDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      ShowHelp();
    }

    private void txtDescriptionText_Enter(object sender, EventArgs e)
    {
      // Clearing AcceptButton lets Enter add a new line in the multiline description instead of
      // submitting the dialog.
      AcceptButton = null;
    }

    private void txtDescriptionText_Leave(object sender, EventArgs e)
    {
      // Enter submits the dialog again once focus leaves the description.
      AcceptButton = btnOK;
    }

    private void ShowHelp()
    {
      // Layout uses one help topic in both usage types. Start and stop trigger properties share a
      // topic. Cycles and HardDisk show no help.
      switch (m_selectedFileType)
      {
        case FileTypes.Trigger:
          switch (m_usageType)
          {
            case DescriptionDialogUsageType.CreateNew:
              HelpManagerAdapter.DisplayHelp(29063, Handle.ToInt32());
              break;

            case DescriptionDialogUsageType.ShowProperties:
              HelpManagerAdapter.DisplayHelp(29064, Handle.ToInt32());
              break;
            default:
              break;
          }
          break;

        case FileTypes.StopTrigger:
          switch (m_usageType)
          {
            case DescriptionDialogUsageType.CreateNew:
              HelpManagerAdapter.DisplayHelp(29065, Handle.ToInt32());
              break;

            case DescriptionDialogUsageType.ShowProperties:
              HelpManagerAdapter.DisplayHelp(29064, Handle.ToInt32());
              break;
            default:
              break;
          }
          break;

        case FileTypes.Layout:
          HelpManagerAdapter.DisplayHelp(29062, Handle.ToInt32());
          break;

        case FileTypes.LayoutConfiguration:
          switch (m_usageType)
          {
            case DescriptionDialogUsageType.CreateNew:
              HelpManagerAdapter.DisplayHelp(29060, Handle.ToInt32());
              break;

            case DescriptionDialogUsageType.ShowProperties:
              HelpManagerAdapter.DisplayHelp(29061, Handle.ToInt32());
              break;

            default:
              break;
          }
          break;
        case FileTypes.Cycles: //Do not show help
        case FileTypes.HardDisk: //Do not show help
          break;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Sets the content of the description dialog.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="author">The author.</param>
    /// <param name="comment">The comment.</param>
    public void SetContent(string fileName, string author, string comment)
    {
      // Only the bare name is shown, for example "Plot1.lay" gives "Plot1". The extension is added
      // again from the file type when creating.
      this.txtName.Text = System.IO.Path.GetFileNameWithoutExtension(fileName);
      this.txtAuthor.Text = author;
      this.txtDescriptionText.Text = comment;
    }

    /// <summary>
    /// Opens the dialog.
    /// </summary>
    /// <param name="fileTypes">The file type which defines the 
    /// content of the dialog.</param>
    /// <returns>The dialog result.</returns>
    public System.Windows.Forms.DialogResult OpenDialog(FileTypes fileTypes)
    {
      // The file type must be set before SetControlProperties, which picks labels, title and
      // enabled fields from it. ShowHelp also uses it.
      this.m_selectedFileType = fileTypes;
      this.SetControlProperties();

      //set focus for accessibility reason
      this.Shown += delegate
      {
        this.txtName.Focus();
      };

      return this.ShowDialog();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sets the control properties.
    /// </summary>
    private void SetControlProperties()
    {
      //Set up text of all elements
      this.btnCancel.Text = Properties.Resources.IDS_BTN_CANCEL;
      this.btnOK.Text = Properties.Resources.IDS_BTN_OK;
      this.btnHelp.Text = Properties.Resources.IDS_BTN_HELP;
      this.lblComment.Text = Properties.Resources.IDS_LBL_COMMENT;
      this.lblAuthor.Text = Properties.Resources.IDS_LBL_AUTHOR;

      switch (this.m_usageType)
      {
        //Set up controls to create a new file
        case DescriptionDialogUsageType.CreateNew:
          switch (this.m_selectedFileType)
          {
            case FileTypes.LayoutConfiguration:
              this.lblName.Text = Properties.Resources.IDS_LBL_CONFIGURATIONNAME;
              this.Text = Properties.Resources.IDS_TITLE_NEW_LAYOUT_CONFIGURATION;
              break;

            case FileTypes.Layout:
              this.lblName.Text = Properties.Resources.IDS_LBL_LAYOUTNAME;
              this.Text = Properties.Resources.IDS_TITLE_NEW_LAYOUT;
              break;

            case FileTypes.Trigger:
              this.lblName.Text = Properties.Resources.IDS_LBL_START_TRIGGERNAME;
              this.Text = Properties.Resources.IDS_TITLE_NEW_START_TRIGGER;
              break;

            case FileTypes.StopTrigger:
              this.lblName.Text = Properties.Resources.IDS_LBL_STOP_TRIGGERNAME;
              this.Text = Properties.Resources.IDS_TITLE_NEW_STOP_TRIGGER;
              break;
            default:
              break;
          }
          //Deactivate button as long as no name is typed in
          this.btnOK.Enabled = false;
          this.txtName.Enabled = true;
          break;

        //Set up controls to show file properties  
        case DescriptionDialogUsageType.ShowProperties:
          switch (this.m_selectedFileType)
          {
            case FileTypes.LayoutConfiguration:
              this.lblName.Text = Properties.Resources.IDS_LBL_CONFIGURATIONNAME;
              this.Text = Properties.Resources.IDS_TITLE_CONFIGURATION_PROPERTIES;
              break;

            case FileTypes.Layout:
              this.lblName.Text = Properties.Resources.IDS_LBL_LAYOUTNAME;
              this.Text = Properties.Resources.IDS_TITLE_LAYOUT_PROPERTIES;
              break;

            case FileTypes.Trigger:
              this.lblName.Text = Properties.Resources.IDS_LBL_START_TRIGGERNAME;
              this.Text = Properties.Resources.IDS_TITLE_TRIGGER_PROPERTIES;
              break;

            case FileTypes.StopTrigger:
              this.lblName.Text = Properties.Resources.IDS_LBL_STOP_TRIGGERNAME;
              this.Text = Properties.Resources.IDS_TITLE_TRIGGER_PROPERTIES;
              break;
            default:
              break;
          }
          this.btnOK.Enabled = true;
          // In properties mode the name is read-only and OK is usable at once.
          this.txtName.Enabled = false;
          break;
      }

      // Layouts never allow editing author or description, in either usage type.
      if (m_selectedFileType == FileTypes.Layout)
      {
        txtAuthor.Enabled = false;
        txtDescriptionText.Enabled = false;
      }

      // Attached here rather than in the constructor, so text set earlier through SetContent does
      // not enable btnOK.
      this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // This drops the three service references, then releases the form and its controls.
      this.m_SerializationHelper = null;
      this.m_MDLDProjectManagerAdapter = null;
      this.m_MessageWrapper = null;
      base.Dispose();
    }

    #endregion

    #region Designer

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.lblName = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblAuthor = new System.Windows.Forms.Label();
      this.lblComment = new System.Windows.Forms.Label();
      this.txtAuthor = new System.Windows.Forms.TextBox();
      this.txtDescriptionText = new System.Windows.Forms.TextBox();
      this.btnHelp = new System.Windows.Forms.Button();
      this.txtName = new RestrictedTextBox();
      this.SuspendLayout();
      // 
      // lblName
      // 
      this.lblName.AutoSize = true;
      this.lblName.Location = new System.Drawing.Point(11, 12);
      this.lblName.Name = "lblName";
      this.lblName.Size = new System.Drawing.Size(35, 13);
      this.lblName.TabIndex = 0;
      this.lblName.Text = "label1";
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(119, 232);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 4;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(200, 232);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // lblAuthor
      // 
      this.lblAuthor.AutoSize = true;
      this.lblAuthor.Location = new System.Drawing.Point(11, 53);
      this.lblAuthor.Name = "lblAuthor";
      this.lblAuthor.Size = new System.Drawing.Size(52, 13);
      this.lblAuthor.TabIndex = 7;
      this.lblAuthor.Text = "Author(s):";
      // 
      // lblComment
      // 
      this.lblComment.AutoSize = true;
      this.lblComment.Location = new System.Drawing.Point(11, 90);
      this.lblComment.Name = "lblComment";
      this.lblComment.Size = new System.Drawing.Size(54, 13);
      this.lblComment.TabIndex = 8;
      this.lblComment.Text = "Comment:";
      // 
      // txtAuthor
      // 
      this.txtAuthor.Location = new System.Drawing.Point(152, 48);
      this.txtAuthor.Name = "txtAuthor";
      this.txtAuthor.Size = new System.Drawing.Size(205, 20);
      this.txtAuthor.TabIndex = 2;
      // 
      // txtDescriptionText
      // 
      this.txtDescriptionText.Location = new System.Drawing.Point(152, 87);
      this.txtDescriptionText.Multiline = true;
      this.txtDescriptionText.Name = "txtDescriptionText";
      this.txtDescriptionText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.txtDescriptionText.Size = new System.Drawing.Size(205, 106);
      this.txtDescriptionText.TabIndex = 3;
      this.txtDescriptionText.Leave += new System.EventHandler(this.txtDescriptionText_Leave);
      this.txtDescriptionText.Enter += new System.EventHandler(this.txtDescriptionText_Enter);
      // 
      // btnHelp
      // 
      this.btnHelp.Location = new System.Drawing.Point(282, 232);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(75, 23);
      this.btnHelp.TabIndex = 6;
      this.btnHelp.Text = "Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // txtName
      // 
      this.txtName.Location = new System.Drawing.Point(152, 9);
      this.txtName.MaximumValue = 0D;
      this.txtName.Name = "txtName";
      this.txtName.OnlyPositiveValues = false;
      this.txtName.SelectedTextBoxValue = RestrictedTextBox.TextBoxValues.FileNames;
      this.txtName.Size = new System.Drawing.Size(205, 20);
      this.txtName.TabIndex = 9;
      // 
      // DescriptionDialog
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(369, 267);
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.txtDescriptionText);
      this.Controls.Add(this.txtAuthor);
      this.Controls.Add(this.lblComment);
      this.Controls.Add(this.lblAuthor);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.lblName);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DescriptionDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "DescriptonDialog";
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DescriptionDialog_HelpRequested);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
