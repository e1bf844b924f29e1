using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The life-cycle state of the active layout configuration, raised by the configuration manager.</summary>
  public enum ConfigurationState
  {
    /// <summary>No configuration is active (after removing or redeeming it).</summary>
    Unloaded = 0,
    /// <summary>A configuration has just become the active one and its file is being loaded.</summary>
    Loading = 1,
    Active = Loading,
    /// <summary>Loaded but not open, or closed again.</summary>
    Closed = 2,
    /// <summary>Closed with its changes discarded (nothing sets it yet).</summary>
    ClosedDiscard = 3,
    /// <summary>Being opened: dirty changes are ignored (nothing sets it yet; not the same as Open).</summary>
    Opened = 4,
    /// <summary>Open: its captures, layouts and trigger rules are open.</summary>
    Open = 5,
    /// <summary>A recording runs with the configuration: dirty changes are ignored (nothing sets it yet).</summary>
    Recording = 6,
    /// <summary>The recording stopped; the only state that does not stop a running acquisition (nothing sets it yet).</summary>
    Stopped = 7,
    /// <summary>Being closed: dirty changes are ignored.</summary>
    Closing = 8,
    /// <summary>Its reference is being removed from the experiment.</summary>
    Unloading = 9,
    /// <summary>Its layout, capture and trigger references are being removed.</summary>
    Redeeming = 10
  }
}
