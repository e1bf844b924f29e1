using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>Why the data acquisition reports an error (each one stops the acquisition).</summary>
  public enum DataAcquisitionErrorType
  {
    /// <summary>No new data within 5000 ms.</summary>
    Timeout = 0,
    NO_DATA_RECEIVED = Timeout,
    ConnectionLost = Timeout,
    /// <summary>The simulation's memory-mapped file could not be opened.</summary>
    MMFOpenError = 1,
    OTHER_ERROR = MMFOpenError,
    /// <summary>Reading the memory-mapped file failed.</summary>
    MMFAccessError = 2,
    DAQ_ERROR = MMFAccessError,
    /// <summary>Reading from the real-time platform failed (an unknown platform error).</summary>
    PHContError = 3,
    InternalError = PHContError
  }
}
