/*
 * Declares open and save file dialogs limited to one FileTypes kind, each returning a path string.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IRestrictedFileDialogProvider
  {
    string OpenRestrictedFileDialog(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType);
    string SaveRestrictedFileDialog(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType);
    void Dispose();
  }
}
