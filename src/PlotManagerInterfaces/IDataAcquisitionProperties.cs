/*
 * Acquisition settings, holding only a settable Downsampling value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IDataAcquisitionProperties
  {
    long Downsampling { get; set; }
  }
}
