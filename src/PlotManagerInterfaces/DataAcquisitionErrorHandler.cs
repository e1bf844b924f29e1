/*
 * Callback receiving the sender and the kind of acquisition error reported.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void DataAcquisitionErrorHandler(object sender, DataAcquisitionErrorType type);
}
