/*
 * Creates progress bar providers, such as the one StartSimulation takes.
 */
using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces.Factories
{
  public interface IProgressbarProviderFactory
  {
    torneTec.ModelDesk.BaseLibraries.FrameSupport.IProgressBarProvider Create();
  }
}
