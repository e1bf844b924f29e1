// Stand-in for the host program's torneTec.ModelDesk.BaseLibraries.FrameSupport (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.BaseLibraries.FrameSupport
{
  public interface IXGrid
  {
    bool IsReadOnly { get; set; }
  }

  public static class ServiceProviderAdapter
  {
    public static torneTec.Common.Configuration.IEnvironmentAccessor EnvironmentAccessor { get; set; }
    public static torneTec.ProjectExperimentInternalLib5.IDSComponentSupport ProjectExperiment { get; set; }
    /// <summary>The one layouter of the host.</summary>
    public static torneTec.Visualization.Layouter.IXDeskLayouter XDeskLayouter { get; set; } = new torneTec.Visualization.Layouter.XDeskLayouter();
    public static torneTec.Common.HelpAccess.IHelpManager HelpManager { get; }
    public static IXGrid XGrid { get; }
  }

  public class ComponentsCollectionAdapter
  {
    public static ComponentsCollectionAdapter Instance { get; }
    public T GetInterface<T>() { throw new System.NotImplementedException(); }
    public torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces.IParameterSetSupport ProjectDataSupply { get; set; }
    public torneTec.ProjectExperimentInternalLib5.IDSProjectManager3 ProjectManager { get; set; }
  }

  public interface IProgressBarProvider
  {
    void ChangeDescription(string iDS_PROGRESS_OPEN_LC_STEP_INIT);
    void CloseProgressbar();
    void StartNewGlobalProgress(string iDS_PROGRESS_OPEN_LC_TITLE);
    void Step(int arg0);
  }

  public class ProgressBarProvider : IProgressBarProvider
  {
    public void ChangeDescription(string iDS_PROGRESS_OPEN_LC_STEP_INIT) { throw new System.NotImplementedException(); }
    public void CloseProgressbar() { throw new System.NotImplementedException(); }
    public void StartNewGlobalProgress(string iDS_PROGRESS_OPEN_LC_TITLE) { throw new System.NotImplementedException(); }
    public void Step(int arg0) { throw new System.NotImplementedException(); }
  }

}
