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
    public static torneTec.Visualization.Layouter.IXDeskLayouter XDeskLayouter { get; set; }
    public static torneTec.Common.HelpAccess.IHelpManager HelpManager { get; }
    public static IXGrid XGrid { get; }
  }

  /// <summary>The host's components, asked for by the interface they implement.</summary>
  public class ComponentsCollectionAdapter
  {
    private readonly List<object> components = new List<object>();

    public static ComponentsCollectionAdapter Instance { get; } = new ComponentsCollectionAdapter();

    /// <summary>Adds a component of the host; it is found before the ones added earlier.</summary>
    public void AddComponent(object component) { lock (components) { components.Insert(0, component); } }

    public void RemoveComponent(object component) { lock (components) { components.Remove(component); } }

    /// <summary>The latest added component that implements <typeparamref name="T"/>, or null.</summary>
    public T GetInterface<T>()
    {
      lock (components)
      {
        foreach (object component in components)
        {
          if (component is T found)
          {
            return found;
          }
        }
      }
      return default(T);
    }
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

  /// <summary>The host's global progress display: its title, step description and percentage while open.</summary>
  public class ProgressBarProvider : IProgressBarProvider
  {
    public string Title { get; private set; }
    public string Description { get; private set; }
    public int Percent { get; private set; }
    public bool IsOpen { get; private set; }
    public void StartNewGlobalProgress(string title) { Title = title; Description = string.Empty; Percent = 0; IsOpen = true; }
    public void ChangeDescription(string description) { Description = description; }
    public void Step(int percent) { Percent = percent; }
    public void CloseProgressbar() { IsOpen = false; }
  }

}
