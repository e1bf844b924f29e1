// Stand-in for the host program's frame support (torneTec.ModelDesk.BaseLibraries.FrameSupport): the host's services
// that a component reaches statically, the collection of the host's components, and the progress bar.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.ModelDesk.BaseLibraries.FrameSupport
{
  /// <summary>The host's grid of the layouter.</summary>
  public interface IXGrid
  {
    bool IsReadOnly { get; set; }
  }

  /// <summary>The grid setting of the layouter.</summary>
  public class XGrid : IXGrid
  {
    public bool IsReadOnly { get; set; }
  }

  /// <summary>The host's services; the host (the example, the tests) sets them before it loads the components.</summary>
  public static class ServiceProviderAdapter
  {
    public static torneTec.Common.Configuration.IEnvironmentAccessor EnvironmentAccessor { get; set; }
    public static torneTec.ProjectExperimentInternalLib5.IDSComponentSupport ProjectExperiment { get; set; }
    /// <summary>The one layouter of the host.</summary>
    public static torneTec.Visualization.Layouter.IXDeskLayouter XDeskLayouter { get; set; } = new torneTec.Visualization.Layouter.XDeskLayouter();
    public static torneTec.Common.HelpAccess.IHelpManager HelpManager { get; set; } = new torneTec.Common.HelpAccess.HelpManager();
    public static IXGrid XGrid { get; set; } = new XGrid();
  }

  /// <summary>The host's components, asked for by the interface they implement.</summary>
  public class ComponentsCollectionAdapter
  {
    public static ComponentsCollectionAdapter Instance { get; } = new ComponentsCollectionAdapter();

    /// <summary>The host's components (the project manager, the parametrization, other components' data supplies).</summary>
    public List<object> Components { get; } = new List<object>();

    /// <summary>Adds a component of the host; it is found before the ones added earlier.</summary>
    public void AddComponent(object component) { Components.Insert(0, component); }

    public void RemoveComponent(object component) { Components.Remove(component); }

    /// <summary>The first component that implements <typeparamref name="T"/>, or null.</summary>
    public T GetInterface<T>() { return Components.OfType<T>().FirstOrDefault(); }

    public torneTec.ProjectExperimentInternalLib5.IDSProjectDataSupply ProjectDataSupply
    {
      get { return GetInterface<torneTec.ProjectExperimentInternalLib5.IDSProjectDataSupply>(); }
    }

    public torneTec.ProjectExperimentInternalLib5.IDSProjectManager3 ProjectManager
    {
      get { return GetInterface<torneTec.ProjectExperimentInternalLib5.IDSProjectManager3>(); }
    }
  }

  public interface IProgressBarProvider
  {
    void ChangeDescription(string description);
    void CloseProgressbar();
    void StartNewGlobalProgress(string title);
    void Step(int steps);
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
