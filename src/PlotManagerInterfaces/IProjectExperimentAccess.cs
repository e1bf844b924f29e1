/*
 * Declares an empty interface with no members, usable only as a type.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IProjectExperimentAccess
  {

  }
}
