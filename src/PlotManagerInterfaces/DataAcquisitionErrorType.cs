using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum DataAcquisitionErrorType
  {
    ConnectionLost,
    DAQ_ERROR,
    InternalError,
    MMFAccessError,
    MMFOpenError,
    NO_DATA_RECEIVED,
    OTHER_ERROR,
    PHContError,
    Timeout
  }
}
