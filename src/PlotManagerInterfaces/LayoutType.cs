using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>The plotter arrangement of a new layout (rows x columns).</summary>
  public enum LayoutType
  {
    /// <summary>Not known (a layout opened from its file); arranged like 2 x 2.</summary>
    Invalid = 0,
    /// <summary>1 x 1: one plotter.</summary>
    OneInstrument = 1,
    Layout1x1 = OneInstrument,
    Layout1By1 = OneInstrument,
    LayoutAssistent_Alternative = OneInstrument,
    /// <summary>1 x 2: two plotters side by side.</summary>
    TwoInstrumentsHorizontal = 2,
    Layout1x2 = TwoInstrumentsHorizontal,
    Layout1By2 = TwoInstrumentsHorizontal,
    LayoutAssistent_1_Zeile_2_Spalten = TwoInstrumentsHorizontal,
    /// <summary>2 x 1: two plotters one above the other.</summary>
    TwoInstrumentsVertical = 3,
    Layout2x1 = TwoInstrumentsVertical,
    Layout2By1 = TwoInstrumentsVertical,
    LayoutAssistent_2_Zeilen_1_Spalte = TwoInstrumentsVertical,
    /// <summary>2 x 2: four plotters.</summary>
    FourInstruments = 4,
    Layout2x2 = FourInstruments,
    Layout2By2 = FourInstruments,
    LayoutAssistent_2_Zeilen_2_Spalten = FourInstruments
  }
}
