/*
 * Callback for a finished experiment action, with the experiment, the update reason and an int
 * turn.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void ExperimentActionFinishedEventHandler(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason, int turn);
}
