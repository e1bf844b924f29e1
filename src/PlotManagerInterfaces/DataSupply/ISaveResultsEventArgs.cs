/*
 * Arguments of IDSPlotting.SavingResults: the file name, the user data collected so far, and
 * AddUserData to add more.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.DataSupply
{
  public interface ISaveResultsEventArgs
  {
    List<torneTec.CSMatIO.Types.MLStructure> UserData { get; }
    string FileName { get; }
    bool AddUserData(torneTec.CSMatIO.Types.MLStructure userData);
  }
}
