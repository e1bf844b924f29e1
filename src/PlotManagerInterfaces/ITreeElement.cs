/*
 * Declares the Guid identity and the settable parent Guid that link elements into a tree.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface ITreeElement
  {
    System.Guid ID { get; }
    System.Guid ParentID { get; set; }
  }
}
