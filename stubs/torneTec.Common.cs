// Stand-in for the host program's torneTec.Common (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common
{
  public class DSCRestrictedFileDialogWrapper
  {
    public void CreateFileDialog(bool arg0, string iDS_FILE_TRIGGER, bool arg2, string arg3) { throw new System.NotImplementedException(); }
    public void SetDocumentRoot(string rootPath) { throw new System.NotImplementedException(); }
    public System.Windows.Forms.DialogResult ShowDialog() { throw new System.NotImplementedException(); }
    public IStrings SelectedFiles { get; }
  }
}
