/*
 * Declares a named signal tree node that redeclares the ITreeElement ID and ParentID and adds a
 * settable name and full path.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ISignalTreeNode : ITreeElement
  {
    System.Guid ID { get; }
    System.Guid ParentID { get; set; }
    string Name { get; set; }
    string FullPath { get; set; }
  }
}
