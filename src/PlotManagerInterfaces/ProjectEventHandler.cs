/*
 * Declares a void callback that receives a project and an update reason value.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void ProjectEventHandler(torneTec.ProjectExperimentInternalLib5.IDSProject project, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
}
