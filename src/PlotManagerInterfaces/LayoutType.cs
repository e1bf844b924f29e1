using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public enum LayoutType
  {
    FourInstruments,
    Invalid,
    LayoutAssistent_1_Zeile_2_Spalten,
    LayoutAssistent_2_Zeilen_1_Spalte,
    LayoutAssistent_2_Zeilen_2_Spalten,
    LayoutAssistent_Alternative,
    OneInstrument,
    TwoInstrumentsHorizontal,
    TwoInstrumentsVertical,
    Layout1By1,
    Layout1By2,
    Layout1x1,
    Layout1x2,
    Layout2By1,
    Layout2By2,
    Layout2x1,
    Layout2x2
  }
}
