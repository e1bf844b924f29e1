/*
 * Callback with an experiment and its update reason, without the turn argument.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public delegate void ExperimentEventHandler(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
}
