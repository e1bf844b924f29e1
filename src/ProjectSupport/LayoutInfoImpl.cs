/*
 * Holds a layout's name, taken from its file path without folder or extension, and a signal list
 * that starts empty and is exposed for callers to fill.
 */
using System.Collections.Generic;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using System.IO;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
  internal class LayoutInfoImpl : IDSLayoutInfo
  {
    private IList<IDSSignal> signals = new List<IDSSignal>();
    private string fileName = string.Empty;

    public LayoutInfoImpl(string absoluteFilePath)
    {
      fileName = Path.GetFileNameWithoutExtension(absoluteFilePath);
    }

    public string FileName { get { return fileName; } }

    public IList<IDSSignal> Signals { get { return signals; } }
  }
}
