/*
 * Declares a settable complete path and an index update that takes a total count.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITracePath
  {
    string CompletePath { get; set; }
    void UpdateIndex(int TotalCount);
  }
}
