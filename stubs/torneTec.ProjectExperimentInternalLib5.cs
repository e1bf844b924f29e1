// Stand-in for the host program's project manager (torneTec.ProjectExperimentInternalLib5): one project on a folder
// with its active experiment, the experiment's navigator tree (nodes, links to files, sub-links), the project's files
// in the pool folders of their content type, and the project events. ProjectManager does all of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using torneTec.Common.ComBase;
using torneTec.Common.DataTypes;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ProjectExperimentInternalLib5
{
  public interface IDSNavigatorItem
  {
    int ItemType { get; }
    int Flags { get; }
    int Modified { get; set; }
    string Name { get; }
    DsENavigatorScope Scope { get; }
    string StoragePath { get; }
    IDSNavigatorItem Parent { get; }
  }

  public interface IDSExperiment
  {
    IDSNavigatorItem GetItem(IDSNavigatorItem item, int index, int flags);
  }

  public interface IDSProject
  {
  }

  public interface IDSProject3 : IDSProject
  {
    IDSExperiment GetActiveExperiment();
  }

  public interface IDSProjectManager
  {
    IDSProject3 GetActiveProject();
  }

  public interface IDSProjectManager3 : IDSProjectManager
  {
  }

  public interface IDSProjectManagerEvents
  {
    void ExperimentUpdated(IDSExperiment experiment, UpdateReason reason);
    void ExperimentUpdating(IDSExperiment experiment, UpdateReason reason);
    void ProjectUpdated(IDSProject project, UpdateReason reason);
    void ProjectUpdating(IDSProject project, UpdateReason reason);
  }

  public interface IDSProjectManagerEvents2
  {
    int ExperimentActionFinished(IDSExperiment experiment, UpdateReason reason, int turn);
    void ExperimentUpdated(IDSExperiment experiment, UpdateReason reason);
    void ExperimentUpdating(IDSExperiment experiment, UpdateReason reason);
    void ProjectUpdated(IDSProject project, UpdateReason reason);
    void ProjectUpdating(IDSProject project, UpdateReason reason);
  }

  public interface IDSProjectExperimentSupport
  {
    int CanHandleFile(string fileName, IDSNavigatorItem parentItem);
    void Command(IDSNavigatorItem item, string commandID);
    void CommandMultipleItems(IUnknowns items, string commandID);
    void CreateReport(string displayName, IDSReportCollector reportStream);
    string EditReportSettings(string displayName);
    void GetReportContentProviders(out IStrings displayNames, out IStrings settings);
    int InsertItem(IDSNavigatorItem item, IDSNavigatorItem parentItem, int flags);
    void ProvideCommands(IDSNavigatorItem item, out IStrings commands, out IStrings ids, out ILongs keys, out string @default);
    void ProvideCommandsMultipleItems(IUnknowns items, out IStrings commands, out IStrings ids, out ILongs keys, out string @default);
    void ProvideWizardPages(WizardType purpose, out IUnknowns ppgObjects, out ILongs priorities);
    IStrings QueryImplicitlyDependentFiles(IDSNavigatorItem item);
    void ReadExperimentInformation(torneTec.Common.Serialization.IDSSerialize stream);
    void ReadProjectInformation(torneTec.Common.Serialization.IDSSerialize stream);
    int ReleaseFileForExternalUse(string fileName);
    void ReloadItemData(IDSNavigatorItem item);
    int RemoveItem(IDSNavigatorItem item);
    void SaveExperimentInformation(torneTec.Common.Serialization.IDSSerialize stream);
    void SaveItemData(IDSNavigatorItem item);
    void SaveProjectInformation(torneTec.Common.Serialization.IDSSerialize stream);
  }

  public interface IDSNavigatorItemDragDropSupport
  {
    int CanDragItem(IDSNavigatorItem dragSource);
    int CanDropItem(IDSNavigatorItem dragSource, IDSNavigatorItem dropTarget);
    void ItemDropped(IDSNavigatorItem dragSource, IDSNavigatorItem dropTarget, int action);
  }

  public interface IDSComponentSupport
  {
    void AddComponent(string componentName, object component);
    void AddDragDropSupport(string componentName, object dragDropSupport);
  }

  /// <summary>Receives what a component contributes to a report.</summary>
  public interface IDSReportCollector
  {
    void AddHeading(string text);
    void AddLine(string text);
  }

  /// <summary>A report: the headings and lines that the components contribute, in order.</summary>
  public class ReportCollector : IDSReportCollector
  {
    public List<string> Lines { get; } = new List<string>();

    public void AddHeading(string text) { Lines.Add(text); }

    public void AddLine(string text) { Lines.Add(text); }
  }

  /// <summary>The project's files of the components: storage, pool, links of the experiment.</summary>
  public interface IDSProjectDataSupply
  {
    void AddFile(string componentName, string relativeFileName, ScopeType scope, ExperimentContentType contentType, int flags);
    void AddSubLink(string nodePath, string componentName, string relativeFileName);
    IStrings GetAvailableObjects(string componentName, ScopeType scope, ExperimentContentType contentType, int visible, object reserved);
    string GetStoragePath(string componentName, ScopeType scope, string extension);
    void RemoveFile(string componentName, string relativeFilePath, ScopeType scope, bool deleteFile);
    void RemoveLink(string nodeName, string componentName);
    void RemoveSubLink(string nodePath, string componentName, string linkNameWithExtension);
    int SetLink(string nodeName, string componentName, string fileName);
  }

  /// <summary>Why the project or the experiment changes.</summary>
  public enum UpdateReason
  {
    Created = 0,
    UPDATEREASON_NEW = Created,
    Opened = 1,
    URE_OPEN_EXPERIMENT = Opened,
    Closing = 2,
    URE_CLOSE_EXPERIMENT = Closing,
    UPDATEREASON_CLOSE = Closing,
    Closed = 3,
  }

  public enum WizardType
  {
    NewExperiment
  }

  /// <summary>Who sees a navigator item: private items belong to one component.</summary>
  public enum DsENavigatorScope
  {
    nsPUBLIC = 0,
    nsPRIVATE = 1
  }

  public enum DsEReturnCodes
  {
    rFALSE = 0,
    rTRUE = 1
  }

  public static class DSConstants
  {
    /// <summary>The extension of a layout's collection file.</summary>
    public const string COLLECTION_FILE_EXTENSION = ".cdc";

    /// <summary>The flag of a component's root node.</summary>
    public const int NIF_ROOT = 1;

    /// <summary>The flag of an item that the user may work with (see MDLDProjectManagerInternalLib.DsENodeProperties).</summary>
    public const int NIF_ACCESSIBLE = 32;

    /// <summary>The flag of an expanded node.</summary>
    public const int NIF_EXPANDED = 64;
  }

  /// <summary>The types of the component's navigator items; a folder node type and the type of the items in it.</summary>
  public enum MdldProjectItemType
  {
    mdiNODE = 0,
    /// <summary>The component's root ("Simulation Results").</summary>
    mdiMESSAGES = 1,
    /// <summary>A layout configuration (linked under the root).</summary>
    mdiLAYOUT = 2,
    /// <summary>The Layouts node of a configuration.</summary>
    mdiLAYOUTS = 3,
    Layout = mdiLAYOUTS,
    /// <summary>A layout.</summary>
    mdiLAY = 4,
    /// <summary>The captures node of a configuration.</summary>
    mdiTRACES = 5,
    Measurement = mdiTRACES,
    /// <summary>A capture.</summary>
    mdiRECMEASUREMENT = 6,
    mdiSTART_TRIGGERS = 7,
    StartTrigger = mdiSTART_TRIGGERS,
    mdiSTART_TRIGGER = 8,
    mdiSTOP_TRIGGERS = 9,
    StopTrigger = mdiSTOP_TRIGGERS,
    mdiSTOP_TRIGGER = 10,
  }

  /// <summary>An item of the experiment's navigator tree: a node, or a link to a file of the project.</summary>
  public class NavigatorItem : IDSNavigatorItem
  {
    public NavigatorItem(string name, int itemType, string component, NavigatorItem parent)
    {
      Name = name;
      ItemType = itemType;
      Component = component;
      ParentItem = parent;
      Flags = DSConstants.NIF_ACCESSIBLE;
    }

    public string Name { get; }
    public int ItemType { get; }
    public string Component { get; }
    public int Flags { get; set; }
    public int Modified { get; set; }
    public DsENavigatorScope Scope { get; set; } = DsENavigatorScope.nsPRIVATE;
    public string StoragePath { get; set; }
    public NavigatorItem ParentItem { get; }
    public IDSNavigatorItem Parent { get { return ParentItem; } }
    public List<NavigatorItem> Children { get; } = new List<NavigatorItem>();

    /// <summary>The file that the item links, relative to the project's storage folder; null for a node.</summary>
    public string LinkedFile { get; set; }

    public NavigatorItem Child(string name) { return Children.FirstOrDefault(c => c.Name == name); }

    public override string ToString() { return Name; }
  }

  /// <summary>
  /// The host's project manager with one project on a folder and its active experiment. The experiment's items below
  /// the components' roots (nodes, links and sub-links) are kept in the file Experiment.links of the project folder.
  /// </summary>
  public partial class ProjectManager : IDSProjectManager3, IDSProject3, IDSExperiment, IDSComponentSupport, IDSProjectDataSupply,
    MDLDProjectManagerInternalLib.IDSExperimentConfiguration, MDLDProjectManagerInternalLib.IDSExperimentModification,
    MDLDProjectManagerInternalLib.IDSExperimentContentSupport, IConnectionPointContainer, IConnectionPoint
  {
    /// <summary>The name of the component's root node.</summary>
    public const string RootNodeName = "Simulation Results";

    private readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
    private int nextCookie = 1;

    /// <summary>The pool folders (relative to the storage folder) of the content types, as the host registers them.</summary>
    private static readonly Dictionary<ExperimentContentType, string> PoolFolders = new Dictionary<ExperimentContentType, string>
    {
      { ExperimentContentType.SCEnterParameterization, "Layout Configurations" },
      { ExperimentContentType.SCEnterMeasurementSetupLayout, "Layouts" },
      { ExperimentContentType.SCEnterMeasurementSetup, "Measurements" },
      { ExperimentContentType.SCEnterTriggerStart, Path.Combine("Triggers", "Start Triggers") },
      { ExperimentContentType.SCEnterTriggerStop, Path.Combine("Triggers", "Stop Triggers") },
      { ExperimentContentType.SCEnterRoadEnv, "Roads" },
      { ExperimentContentType.SCEnterTrafficEnv, "Scenarios" },
      { ExperimentContentType.SCEnterParameterSet, "Parameter Sets" },
    };

    /// <summary>The other components whose storage folder is the pool folder of their content.</summary>
    private static readonly Dictionary<string, ExperimentContentType> ComponentContents = new Dictionary<string, ExperimentContentType>
    {
      { "roadgenerator", ExperimentContentType.SCEnterRoadEnv },
      { "trafficeditor", ExperimentContentType.SCEnterTrafficEnv },
      { "mdldparameterization", ExperimentContentType.SCEnterParameterSet },
    };

    /// <summary>The type of the items of the files of a pool folder.</summary>
    private static readonly Dictionary<ExperimentContentType, int> FileItemTypes = new Dictionary<ExperimentContentType, int>
    {
      { ExperimentContentType.SCEnterParameterization, (int)MdldProjectItemType.mdiLAYOUT },
      { ExperimentContentType.SCEnterMeasurementSetupLayout, (int)MdldProjectItemType.mdiLAY },
      { ExperimentContentType.SCEnterMeasurementSetup, (int)MdldProjectItemType.mdiRECMEASUREMENT },
      { ExperimentContentType.SCEnterTriggerStart, (int)MdldProjectItemType.mdiSTART_TRIGGER },
      { ExperimentContentType.SCEnterTriggerStop, (int)MdldProjectItemType.mdiSTOP_TRIGGER },
    };

    /// <summary>The type of the items linked under a node of the given type.</summary>
    private static readonly Dictionary<int, int> LinkTypes = new Dictionary<int, int>
    {
      { (int)MdldProjectItemType.mdiMESSAGES, (int)MdldProjectItemType.mdiLAYOUT },
      { (int)MdldProjectItemType.mdiLAYOUTS, (int)MdldProjectItemType.mdiLAY },
      { (int)MdldProjectItemType.mdiTRACES, (int)MdldProjectItemType.mdiRECMEASUREMENT },
      { (int)MdldProjectItemType.mdiSTART_TRIGGERS, (int)MdldProjectItemType.mdiSTART_TRIGGER },
      { (int)MdldProjectItemType.mdiSTOP_TRIGGERS, (int)MdldProjectItemType.mdiSTOP_TRIGGER },
    };

    public ProjectManager(string projectFolder)
    {
      ProjectFolder = Path.GetFullPath(projectFolder);
      Directory.CreateDirectory(ProjectFolder);
      Root = new NavigatorItem("Experiment", (int)MdldProjectItemType.mdiNODE, string.Empty, null) { StoragePath = ProjectFolder };
    }

    /// <summary>The project's folder; it is the storage folder of every component.</summary>
    public string ProjectFolder { get; }

    /// <summary>The experiment's navigator tree.</summary>
    public NavigatorItem Root { get; }

    /// <summary>The components registered for the navigator, by name.</summary>
    public Dictionary<string, object> Components { get; } = new Dictionary<string, object>();

    /// <summary>The drag-and-drop handlers registered for the navigator, by component name.</summary>
    public Dictionary<string, object> DragDropSupports { get; } = new Dictionary<string, object>();

    /// <summary>The active contents of other components (road, scenario, parameter set), as absolute paths.</summary>
    public Dictionary<ExperimentContentType, string> ActiveContents { get; } = new Dictionary<ExperimentContentType, string>();

    /// <summary>Raised when the navigator tree changed.</summary>
    public event EventHandler TreeChanged;

    private string LinksFile { get { return Path.Combine(ProjectFolder, "Experiment.links"); } }

    #region Project and experiment
    public IDSProject3 GetActiveProject() { return this; }

    public IDSExperiment GetActiveExperiment() { return this; }

    /// <summary>The experiment's item that links the file of the given item (a file of the project), or null.</summary>
    public IDSNavigatorItem GetItem(IDSNavigatorItem item, int index, int flags)
    {
      string file = Path.GetFullPath(Path.Combine(item.StoragePath, item.Name));
      return Items(Root).FirstOrDefault(i => i.LinkedFile != null && Path.GetFullPath(Absolute(i.LinkedFile)) == file);
    }

    /// <summary>The project's item of a file of a pool folder (as the project tree shows it), of the type of its links.</summary>
    public NavigatorItem PoolItem(string relativeFileName)
    {
      string folder = Path.GetDirectoryName(relativeFileName.Replace('\\', Path.DirectorySeparatorChar));
      var contentType = PoolFolders.FirstOrDefault(p => p.Value == folder).Key;
      int itemType;
      FileItemTypes.TryGetValue(contentType, out itemType);
      return new NavigatorItem(FileName(relativeFileName), itemType, RootOf(null)?.Component, null)
      {
        StoragePath = Path.GetDirectoryName(Absolute(relativeFileName)),
      };
    }

    /// <summary>The files of the pool folders whose files the components link, relative to the storage folder.</summary>
    public IEnumerable<string> PoolFiles()
    {
      return FileItemTypes.Keys.SelectMany(t => GetAvailableObjects(null, ScopeType.Experiment, t, 1, null).Cast<string>());
    }

    private static IEnumerable<NavigatorItem> Items(NavigatorItem node)
    {
      return node.Children.SelectMany(c => new[] { c }.Concat(Items(c)));
    }

    /// <summary>Opens the experiment: its items are restored and the components are told.</summary>
    public void OpenExperiment()
    {
      if (File.Exists(LinksFile))
      {
        foreach (var parts in File.ReadAllLines(LinksFile).Select(l => l.Split('|')).Where(p => p.Length == 5))
        {
          var parent = Find(parts[0]);
          if (parent == null || parent.Child(parts[1]) != null)
          {
            continue;
          }
          if (parts[3].Length > 0)
          {
            AddLinkItem(parent, parts[3]);
          }
          else
          {
            AddNode(parts[0], parts[1], parent.Component, int.Parse(parts[2]));
          }
          parent.Child(parts[1]).Flags = int.Parse(parts[4]);
        }
      }
      FireProject(UpdateReason.Opened);
      ForEachSink<IDSProjectManagerEvents>(s => s.ExperimentUpdated(this, UpdateReason.URE_OPEN_EXPERIMENT));
      ForEachSink<IDSProjectManagerEvents2>(s => s.ExperimentActionFinished(this, UpdateReason.URE_OPEN_EXPERIMENT, 1));
    }

    /// <summary>Saves the experiment: the components save their data, and its items are written.</summary>
    public void SaveExperiment()
    {
      foreach (var component in Components.Values.OfType<IDSProjectExperimentSupport>())
      {
        component.SaveExperimentInformation(null);
      }
      var lines = new List<string>();
      foreach (var node in Root.Children)
      {
        Describe(node, node.Name, lines);
      }
      File.WriteAllLines(LinksFile, lines);
    }

    /// <summary>One line per item below the node: its parent's path, name, type, linked file and flags.</summary>
    private static void Describe(NavigatorItem node, string path, List<string> lines)
    {
      foreach (var child in node.Children)
      {
        lines.Add(path + "|" + child.Name + "|" + child.ItemType + "|" + child.LinkedFile + "|" + child.Flags);
        Describe(child, path + "/" + child.Name, lines);
      }
    }

    /// <summary>Closes the experiment: the components are told, and its tree is emptied.</summary>
    public void CloseExperiment()
    {
      ForEachSink<IDSProjectManagerEvents>(s => s.ExperimentUpdating(this, UpdateReason.URE_CLOSE_EXPERIMENT));
      foreach (var node in Root.Children)
      {
        node.Children.Clear();
      }
      ForEachSink<IDSProjectManagerEvents>(s => s.ExperimentUpdated(this, UpdateReason.Closed));
      FireProject(UpdateReason.Closed);
      OnTreeChanged();
    }

    private void FireProject(UpdateReason reason)
    {
      ForEachSink<IDSProjectManagerEvents>(s => s.ProjectUpdated(this, reason));
    }

    private void ForEachSink<T>(Action<T> action) where T : class
    {
      foreach (var sink in sinks.Values.ToList().OfType<T>())
      {
        action(sink);
      }
    }
    #endregion

    #region Components
    /// <summary>Registers a component for the navigator: it gets its root node.</summary>
    public void AddComponent(string componentName, object component)
    {
      Components[componentName] = component;
      if (Root.Child(RootNodeName) == null)
      {
        var root = new NavigatorItem(RootNodeName, (int)MdldProjectItemType.mdiMESSAGES, componentName, Root) { StoragePath = ProjectFolder };
        root.Flags |= DSConstants.NIF_ROOT;
        Root.Children.Add(root);
        (component as IDSProjectExperimentSupport)?.InsertItem(root, Root, 0);
        OnTreeChanged();
      }
    }

    public void AddDragDropSupport(string componentName, object dragDropSupport) { DragDropSupports[componentName] = dragDropSupport; }

    /// <summary>The component that owns the item.</summary>
    public object ComponentOf(NavigatorItem item)
    {
      object component = null;
      for (var i = item; i != null && component == null; i = i.ParentItem)
      {
        if (!string.IsNullOrEmpty(i.Component))
        {
          Components.TryGetValue(i.Component, out component);
        }
      }
      return component ?? Components.Values.FirstOrDefault();
    }
    #endregion

    #region Project data supply
    /// <summary>
    /// A component's storage folder (with the pool folders that a project has): the project's folder; for the road
    /// generator, the traffic editor and the parametrization the pool folder of their content.
    /// </summary>
    public string GetStoragePath(string componentName, ScopeType scope, string extension)
    {
      foreach (string folder in PoolFolders.Values)
      {
        Directory.CreateDirectory(Path.Combine(ProjectFolder, folder));
      }
      ExperimentContentType content;
      return ComponentContents.TryGetValue(componentName ?? string.Empty, out content) ? Path.Combine(ProjectFolder, PoolFolders[content]) : ProjectFolder;
    }

    /// <summary>The files of the pool folder of the content type, relative to the component's storage folder.</summary>
    public IStrings GetAvailableObjects(string componentName, ScopeType scope, ExperimentContentType contentType, int visible, object reserved)
    {
      var result = new StringsClass();
      string folder;
      if (PoolFolders.TryGetValue(contentType, out folder) && Directory.Exists(Path.Combine(ProjectFolder, folder)))
      {
        string storage = GetStoragePath(componentName, scope, null);
        foreach (var file in Directory.GetFiles(Path.Combine(ProjectFolder, folder)).OrderBy(f => f))
        {
          result.Add(file.Substring(storage.Length + 1).Replace(Path.DirectorySeparatorChar, '\\'));
        }
      }
      return result;
    }

    /// <summary>Adds a file that lies in the project's storage folder to the project.</summary>
    public void AddFile(string componentName, string relativeFileName, ScopeType scope, ExperimentContentType contentType, int flags)
    {
      if (!File.Exists(Absolute(relativeFileName)))
      {
        throw new FileNotFoundException("The file is not in the project.", relativeFileName);
      }
    }

    /// <summary>Removes a file from the project (and deletes it).</summary>
    public void RemoveFile(string componentName, string relativeFilePath, ScopeType scope, bool deleteFile)
    {
      if (deleteFile && File.Exists(Absolute(relativeFilePath)))
      {
        File.Delete(Absolute(relativeFilePath));
      }
    }

    /// <summary>Links a file under the node (the node's one link is replaced). Returns 0 on success.</summary>
    public int SetLink(string nodeName, string componentName, string fileName)
    {
      var node = Find(nodeName) ?? throw new ArgumentException("No node " + nodeName);
      node.Children.RemoveAll(c => c.LinkedFile != null);
      AddLinkItem(node, fileName);
      return 0;
    }

    /// <summary>Removes the links under the node (the component's root for an empty name) with all below them.</summary>
    public void RemoveLink(string nodeName, string componentName)
    {
      var node = string.IsNullOrEmpty(nodeName) ? RootOf(componentName) : Find(nodeName);
      node?.Children.RemoveAll(c => c.LinkedFile != null);
      OnTreeChanged();
    }

    public void AddSubLink(string nodePath, string componentName, string relativeFileName)
    {
      var node = Find(nodePath) ?? throw new ArgumentException("No node " + nodePath);
      if (node.Child(FileName(relativeFileName)) == null)
      {
        AddLinkItem(node, relativeFileName);
      }
    }

    /// <summary>
    /// Removes the sub-link of that name under the node; a link that is not there (or whose node went with its
    /// configuration's link) is no error.
    /// </summary>
    public void RemoveSubLink(string nodePath, string componentName, string linkNameWithExtension)
    {
      Find(nodePath)?.Children.RemoveAll(c => c.Name == FileName(linkNameWithExtension));
      OnTreeChanged();
    }
    #endregion

    #region Experiment configuration and modification
    /// <summary>The active content of the given type: the absolute path of the linked configuration, or of another component's active content.</summary>
    public string this[int contentType, object reserved]
    {
      get
      {
        if (contentType == (int)ExperimentContentType.SCEnterParameterization)
        {
          var link = Root.Children.SelectMany(n => n.Children).FirstOrDefault(c => c.LinkedFile != null && c.ItemType == (int)MdldProjectItemType.mdiLAYOUT);
          return link == null ? null : Absolute(link.LinkedFile);
        }
        string content;
        return ActiveContents.TryGetValue((ExperimentContentType)contentType, out content) ? content : null;
      }
    }

    public void AddNode(string parentNodePath, string nodeName, string componentName, int itemType)
    {
      var parent = Find(parentNodePath) ?? throw new ArgumentException("No node " + parentNodePath);
      if (parent.Child(nodeName) == null)
      {
        var node = new NavigatorItem(nodeName, itemType, componentName, parent) { StoragePath = ProjectFolder };
        parent.Children.Add(node);
        (ComponentOf(parent) as IDSProjectExperimentSupport)?.InsertItem(node, parent, 0);
      }
      OnTreeChanged();
    }

    public IDSNavigatorItem GetNodeProperties(string relativePath, string componentName) { return Find(relativePath); }

    public void ModifyNodeProperties(string nodeName, string componentName, int properties, bool enable, bool recursive)
    {
      var node = Find(nodeName);
      if (node != null)
      {
        SetFlags(node, properties, enable, recursive);
        OnTreeChanged();
      }
    }

    public void RemoveNode(string nodePath, string componentName)
    {
      var node = Find(nodePath);
      node?.ParentItem.Children.Remove(node);
      OnTreeChanged();
    }
    #endregion

    #region Connection point of the project events
    public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }

    public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { ppCP = this; }

    public void GetConnectionInterface(out Guid pIID) { pIID = typeof(IDSProjectManagerEvents).GUID; }

    public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }

    public void Advise(object pUnkSink, out int pdwCookie)
    {
      pdwCookie = nextCookie++;
      sinks[pdwCookie] = pUnkSink;
    }

    public void Unadvise(int dwCookie) { sinks.Remove(dwCookie); }

    public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    #endregion

    /// <summary>The item at the path ('/' or '\' separated) below the components' roots, or a root itself.</summary>
    public NavigatorItem Find(string path)
    {
      if (path == null)
      {
        return null;
      }
      var names = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
      if (names.Length == 0)
      {
        return null;
      }
      var first = Root.Child(names[0]) ?? Root.Children.SelectMany(n => n.Children).FirstOrDefault(c => c.Name == names[0]);
      var item = first;
      foreach (var name in names.Skip(1))
      {
        item = item?.Child(name);
      }
      return item;
    }

    private NavigatorItem RootOf(string componentName)
    {
      return Root.Children.FirstOrDefault(c => c.Component == componentName) ?? Root.Children.FirstOrDefault();
    }

    private void AddLinkItem(NavigatorItem node, string relativeFileName)
    {
      int linkType;
      LinkTypes.TryGetValue(node.ItemType, out linkType);
      var link = new NavigatorItem(FileName(relativeFileName), linkType, node.Component, node)
      {
        LinkedFile = relativeFileName,
        StoragePath = Path.GetDirectoryName(Absolute(relativeFileName)),
      };
      node.Children.Add(link);
      (ComponentOf(node) as IDSProjectExperimentSupport)?.InsertItem(link, node, 0);
      OnTreeChanged();
    }

    private static void SetFlags(NavigatorItem node, int flags, bool enable, bool recursive)
    {
      node.Flags = enable ? node.Flags | flags : node.Flags & ~flags;
      if (recursive)
      {
        foreach (var child in node.Children)
        {
          SetFlags(child, flags, enable, true);
        }
      }
    }

    private static string FileName(string relativeFileName)
    {
      return relativeFileName.Substring(relativeFileName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
    }

    private string Absolute(string relativeFileName)
    {
      return Path.IsPathRooted(relativeFileName) ? relativeFileName : Path.Combine(ProjectFolder, relativeFileName.Replace('\\', Path.DirectorySeparatorChar));
    }

    private void OnTreeChanged() { TreeChanged?.Invoke(this, EventArgs.Empty); }
  }
}
