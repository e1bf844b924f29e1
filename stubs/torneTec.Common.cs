// Stand-in for the host program's restricted file dialog (torneTec.Common): a WinForms file dialog rooted in a
// folder, which only accepts files below that folder. A caller that drives the host (a test) can queue the answers
// instead of a user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using torneTec.Common.ComBase;
using torneTec.Common.DataTypes;

namespace torneTec.Common
{
  public class DSCRestrictedFileDialogWrapper
  {
    private FileDialog dialog;
    private string root;

    /// <summary>
    /// The answers of the next dialogs, in order: a file name (relative to the dialog's root, or absolute), or null
    /// for Cancel. While answers are queued no dialog is shown.
    /// </summary>
    public static Queue<string> Answers { get; } = new Queue<string>();

    public void CreateFileDialog(bool openFile, string filter, bool multiSelect, string title)
    {
      dialog = openFile ? (FileDialog)new OpenFileDialog { Multiselect = multiSelect } : new SaveFileDialog();
      dialog.Filter = filter;
      dialog.Title = title;
    }

    public void SetDocumentRoot(string rootPath)
    {
      root = Path.GetFullPath(rootPath);
      dialog.InitialDirectory = root;
    }

    public IStrings SelectedFiles { get; private set; }

    public DialogResult ShowDialog()
    {
      SelectedFiles = new StringsClass();
      string file;
      if (Answers.Count > 0)
      {
        file = Answers.Dequeue();
        if (file == null)
        {
          return DialogResult.Cancel;
        }
        file = Path.Combine(root, file);
      }
      else if (dialog.ShowDialog() == DialogResult.OK)
      {
        file = dialog.FileName;
      }
      else
      {
        return DialogResult.Cancel;
      }

      if (!Path.GetFullPath(file).StartsWith(root, StringComparison.Ordinal))
      {
        MessageBox.Show("Choose a file in " + root + ".", dialog.Title);
        return DialogResult.Cancel;
      }
      SelectedFiles.Add(Path.GetFullPath(file));
      return DialogResult.OK;
    }
  }
}
