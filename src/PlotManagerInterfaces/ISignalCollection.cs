/*
 * Declares a signal list whose Add accepts any ITreeElement, while Signals and
 * FindSignalByFullPath return only ISignal.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISignalCollection
  {
    void Add(torneTec.ModelDesk.PlotManagerInterfaces.ITreeElement item);
    void Clear();
    int Count { get; }
    torneTec.ModelDesk.PlotManagerInterfaces.ISignal FindSignalByFullPath(string FullPath);
    List<torneTec.ModelDesk.PlotManagerInterfaces.ISignal> Signals { get; }
  }
}
