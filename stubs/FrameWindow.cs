// Stand-in for the host program's frame window: a menu of the components' bound commands (caption, icon, enabled
// state asked before the menu opens), the project navigator with the context menus that the components provide, the
// project's pool files (dragged onto the navigator's items, deleted), the experiment's save/close/open, the import of
// files and the report, the tool windows, the layouter's documents and the output lines of the message handler.
// Host.Load sets up the host's services for a project.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.DataTypes;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.BaseLibraries.ProjectAccess;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.Common.FrameComponent
{
  /// <summary>The host's part before a component is loaded: its services for the given project.</summary>
  public static class Host
  {
    /// <summary>Sets the host's services up for the project and returns the site for a component.</summary>
    public static FrameComponentSite Load(ProjectManager project)
    {
      if (ServiceProviderAdapter.EnvironmentAccessor == null)
      {
        ServiceProviderAdapter.EnvironmentAccessor = new torneTec.Common.Configuration.EnvironmentAccessor();
      }
      ComponentsCollectionAdapter.Instance.Components.RemoveAll(c => c is ProjectManager);
      ComponentsCollectionAdapter.Instance.AddComponent(project);
      ServiceProviderAdapter.ProjectExperiment = project;
      ProjectPoolAdapter.StoragePath = project.ProjectFolder;
      ProjectPoolAdapter.PoolFolders[ExperimentContentType.LayoutConfiguration] = new[] { "Layout Configurations" };
      ProjectPoolAdapter.PoolFolders[ExperimentContentType.Trigger] = new[] { Path.Combine("Triggers", "Start Triggers") };
      ProjectPoolAdapter.PoolFolders[ExperimentContentType.Event] = new[] { Path.Combine("Triggers", "Stop Triggers") };
      if (ComponentsCollectionAdapter.Instance.GetInterface<ProjectMigrationInterfacesLib.IDsProductInfo>() == null)
      {
        ComponentsCollectionAdapter.Instance.AddComponent(new ProjectMigrationSupportLib.ProductInfo { ProductVersionHistory = VersionHistory });
      }
      if (ComponentsCollectionAdapter.Instance.GetInterface<torneTec.ModelDesk.RoadGenerator.IDSRoadDataSupply>() == null)
      {
        ComponentsCollectionAdapter.Instance.AddComponent(new torneTec.ModelDesk.RoadGenerator.RoadDataSupply());
        ComponentsCollectionAdapter.Instance.AddComponent(new torneTec.ModelDesk.TrafficEditor.TrafficDataSupply());
      }
      torneTec.Common.ServiceProvider.ServiceProviderClass.AddService(typeof(PlatformAccessLib.IDsPlatformProvider).GUID, new PlatformAccessLib.PlatformProvider());
      ActivateModel(project);
      return new FrameComponentSite();
    }

    /// <summary>The product's versions, oldest first.</summary>
    public static readonly ProjectMigrationSupportLib.VersionSteps VersionHistory = new ProjectMigrationSupportLib.VersionSteps
    {
      new ProjectMigrationSupportLib.VersionStep("4.4", "4.5"), new ProjectMigrationSupportLib.VersionStep("4.5", "4.6"),
      new ProjectMigrationSupportLib.VersionStep("4.6", "5.3"), new ProjectMigrationSupportLib.VersionStep("5.3", "5.4"),
    };

    /// <summary>
    /// The parametrization's active model is the project's model: a Simulink model (Models/Simulink/*.mdl) or a
    /// real-time application (Models/VEOS/*.sdf), each with its model-structure file beside it.
    /// </summary>
    private static void ActivateModel(ProjectManager project)
    {
      var old = ComponentsCollectionAdapter.Instance.GetInterface<MDLDParameterizationInternalLib.MDLDParameterization>();
      if (old != null)
      {
        ComponentsCollectionAdapter.Instance.RemoveComponent(old);
      }
      var parametrization = new MDLDParameterizationInternalLib.MDLDParameterization { MatlabInstallationRoot = Path.GetTempPath() };
      string simulink = Path.Combine(project.ProjectFolder, "Models", "Simulink");
      string veos = Path.Combine(project.ProjectFolder, "Models", "VEOS");
      string model = Directory.Exists(simulink) ? Directory.GetFiles(simulink, "*.mdl").FirstOrDefault() : null;
      string application = Directory.Exists(veos) ? Directory.GetFiles(veos, "*.sdf").FirstOrDefault() : null;
      if (model != null || application != null)
      {
        parametrization.ActiveModelConfiguration = new MDLDParameterizationInternalLib.ModelConfigurationInfo
        {
          ActivePlatform = model != null ? MDLDParameterizationInternalLib.PlatformConstants.pcSimulink : MDLDParameterizationInternalLib.PlatformConstants.pcVEOS,
          ModelPath = model,
          MATLABWorkingDirectory = simulink,
          SDFPathVEOS = application,
          PlatformInfoVEOS = new PlatformAccessLib.PlatformInfo(PlatformAccessLib.DsEPlatformKind.pfkVEOS),
          ActualModelStructureFile = Path.ChangeExtension(model ?? application, ".xml"),
        };
      }
      ComponentsCollectionAdapter.Instance.AddComponent(parametrization);
    }
  }

  /// <summary>The frame's window.</summary>
  public class FrameWindow : Form
  {
    private readonly FrameComponentSite site;
    private readonly ProjectManager project;
    private readonly ToolStripMenuItem commandMenu = new ToolStripMenuItem("Plot Manager");
    private readonly ToolStripMenuItem projectMenu = new ToolStripMenuItem("Project");
    private readonly TreeView navigator = new TreeView { Dock = DockStyle.Fill, AllowDrop = true };
    private readonly TreeView pool = new TreeView { Dock = DockStyle.Top, Height = 170 };
    private readonly TabControl toolWindows = new TabControl { Dock = DockStyle.Fill };
    private readonly ListBox output = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
    private readonly Timer outputTimer = new Timer { Interval = 500 };

    public FrameWindow(FrameComponentSite site, ProjectManager project)
    {
      this.site = site;
      this.project = project;
      Text = "Host frame - " + project.ProjectFolder;
      Size = new Size(1200, 900);

      var menu = new MenuStrip();
      menu.Items.Add(commandMenu);
      commandMenu.DropDownOpening += (s, e) => UpdateCommandStates();
      menu.Items.Add(projectMenu);
      projectMenu.DropDownItems.Add("Import files...", null, (s, e) => ImportFiles());
      projectMenu.DropDownItems.Add("Save experiment", null, (s, e) => project.SaveExperiment());
      projectMenu.DropDownItems.Add("Close experiment", null, (s, e) => project.CloseExperiment());
      projectMenu.DropDownItems.Add("Open experiment", null, (s, e) => project.OpenExperiment());
      projectMenu.DropDownItems.Add("Report", null, (s, e) => Report());
      projectMenu.DropDownItems.Add("Exit", null, (s, e) => Close());

      var left = new Panel { Dock = DockStyle.Left, Width = 460 };
      toolWindows.Dock = DockStyle.Bottom;
      toolWindows.Height = 330;
      left.Controls.Add(navigator);
      left.Controls.Add(toolWindows);
      left.Controls.Add(pool);
      DocumentArea = new TabControl { Dock = DockStyle.Fill };
      output.Dock = DockStyle.Bottom;
      output.Height = 160;
      Controls.Add(DocumentArea);
      Controls.Add(output);
      Controls.Add(left);
      Controls.Add(menu);
      MainMenuStrip = menu;

      navigator.NodeMouseClick += (s, e) => { if (e.Button == MouseButtons.Right) ShowContextMenu(e.Node, e.Location); };
      pool.NodeMouseClick += (s, e) => { if (e.Button == MouseButtons.Right) ShowPoolMenu(e.Node, e.Location); };
      pool.ItemDrag += (s, e) => pool.DoDragDrop(e.Item, DragDropEffects.Link);
      navigator.DragOver += (s, e) => e.Effect = DropTarget(e) != null ? DragDropEffects.Link : DragDropEffects.None;
      navigator.DragDrop += (s, e) => DragDropSupport?.ItemDropped(DragSource(e), DropTarget(e), 0);
      project.TreeChanged += (s, e) => RefreshNavigator();
      var documents = ServiceProviderAdapter.XDeskLayouter?.DocumentManager;
      if (documents != null)
      {
        documents.DocumentsChanged += (s, e) => RefreshDocuments(documents);
      }
      outputTimer.Tick += (s, e) => RefreshOutput();
      outputTimer.Start();
    }

    /// <summary>The area where the layouter shows its documents.</summary>
    public TabControl DocumentArea { get; }

    /// <summary>Shows the commands and tool windows that the components gave the frame.</summary>
    public void ShowUserInterface()
    {
      commandMenu.DropDownItems.Clear();
      foreach (var binding in site.Commands)
      {
        var command = (FrameCommand)site.GetCommand(binding.CommandID);
        var item = new ToolStripMenuItem(command?.Caption ?? binding.CommandID, command?.Icon) { ToolTipText = command?.Tooltip, Tag = binding };
        item.Click += (s, e) => Run(binding.Execute);
        commandMenu.DropDownItems.Add(item);
      }
      UpdateCommandStates();

      toolWindows.TabPages.Clear();
      foreach (var pair in site.ToolWindows)
      {
        var page = new TabPage(site.ToolWindowSites[pair.Key].Caption ?? pair.Key);
        var content = pair.Value.WindowContent as Control;
        if (content != null)
        {
          content.Dock = DockStyle.Fill;
          page.Controls.Add(content);
        }
        toolWindows.TabPages.Add(page);
      }
      RefreshNavigator();
    }

    /// <summary>Asks the components for the enabled state of every command.</summary>
    public void UpdateCommandStates()
    {
      foreach (ToolStripItem item in commandMenu.DropDownItems)
      {
        item.Enabled = ((FrameCommandBinding)item.Tag).QueryEnabled();
      }
    }

    private void RefreshNavigator()
    {
      navigator.BeginUpdate();
      navigator.Nodes.Clear();
      foreach (var item in project.Root.Children)
      {
        navigator.Nodes.Add(CreateNode(item));
      }
      navigator.ExpandAll();
      navigator.EndUpdate();
      pool.Nodes.Clear();
      foreach (string file in project.PoolFiles())
      {
        pool.Nodes.Add(new TreeNode(file) { Tag = project.PoolItem(file) });
      }
    }

    private IDSNavigatorItemDragDropSupport DragDropSupport
    {
      get { return project.DragDropSupports.Values.OfType<IDSNavigatorItemDragDropSupport>().FirstOrDefault(); }
    }

    private static NavigatorItem DragSource(DragEventArgs e)
    {
      return (e.Data.GetData(typeof(TreeNode)) as TreeNode)?.Tag as NavigatorItem;
    }

    /// <summary>The navigator's item under the mouse if the dragged pool file may be dropped on it.</summary>
    private NavigatorItem DropTarget(DragEventArgs e)
    {
      var target = navigator.GetNodeAt(navigator.PointToClient(new Point(e.X, e.Y)))?.Tag as NavigatorItem;
      var source = DragSource(e);
      bool accepted = source != null && target != null && DragDropSupport?.CanDropItem(source, target) == (int)DsEReturnCodes.rTRUE;
      return accepted ? target : null;
    }

    private void ShowPoolMenu(TreeNode node, Point location)
    {
      var item = (NavigatorItem)node.Tag;
      var menu = new ContextMenuStrip();
      menu.Items.Add("Delete", null, (s, e) =>
      {
        (project.ComponentOf(item) as IDSProjectExperimentSupport)?.RemoveItem(item);
        RefreshNavigator();
      });
      menu.Show(pool, location);
    }

    /// <summary>Imports files into the experiment through the components that can handle them.</summary>
    private void ImportFiles()
    {
      using (var dialog = new OpenFileDialog { Multiselect = true, Title = "Import files into the experiment" })
      {
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        foreach (var component in project.Components.Values)
        {
          var data = component as torneTec.ModelDesk.ProjectAccessInterfaces.Interfaces.IDSProjectDataSupport;
          var files = dialog.FileNames.Where(f => (component as IDSProjectExperimentSupport)?.CanHandleFile(f, null) == (int)DsEReturnCodes.rTRUE).ToList();
          if (data != null && files.Count > 0)
          {
            data.StartSupport();
            files.ForEach(f => data.AddFile(f, torneTec.ModelDesk.ProjectAccessInterfaces.Enums.DataFileType.AllFiles));
            data.EndSupport();
          }
        }
      }
      RefreshNavigator();
    }

    /// <summary>Writes the components' report contributions to the output window.</summary>
    private void Report()
    {
      foreach (var component in project.Components.Values.OfType<IDSProjectExperimentSupport>())
      {
        component.GetReportContentProviders(out IStrings names, out IStrings settings);
        foreach (string name in names)
        {
          var report = new ReportCollector();
          component.CreateReport(name, report);
          report.Lines.ForEach(torneTec.Common.MessageHandler.MessageHandler.Write);
        }
      }
    }

    private static TreeNode CreateNode(NavigatorItem item)
    {
      var node = new TreeNode(item.Name) { Tag = item };
      if ((item.Flags & DSConstants.NIF_ACCESSIBLE) == 0)
      {
        node.ForeColor = SystemColors.GrayText;
      }
      foreach (var child in item.Children)
      {
        node.Nodes.Add(CreateNode(child));
      }
      return node;
    }

    private void ShowContextMenu(TreeNode node, Point location)
    {
      var item = (NavigatorItem)node.Tag;
      var component = project.ComponentOf(item) as IDSProjectExperimentSupport;
      if (component == null)
      {
        return;
      }
      IStrings captions, ids;
      ILongs keys;
      string defaultId;
      component.ProvideCommands(item, out captions, out ids, out keys, out defaultId);
      var menu = new ContextMenuStrip();
      for (int i = 0; i < captions.Count; i++)
      {
        string id = ids[i];
        var menuItem = new ToolStripMenuItem(captions[i]) { Font = id == defaultId ? new Font(Font, FontStyle.Bold) : Font };
        menuItem.Click += (s, e) => Run(() => component.Command(item, id));
        menu.Items.Add(menuItem);
      }
      menu.Show(navigator, location);
    }

    /// <summary>Shows the layouter's documents, one tab each, the active one selected.</summary>
    private void RefreshDocuments(torneTec.Visualization.Layouter.LayoutDocumentManager documents)
    {
      foreach (var page in DocumentArea.TabPages.Cast<TabPage>().Where(p => !documents.Documents.Contains(p.Tag)).ToList())
      {
        page.Controls.Clear();
        DocumentArea.TabPages.Remove(page);
      }
      foreach (var document in documents.Documents)
      {
        var page = DocumentArea.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == document);
        if (page == null)
        {
          page = new TabPage(document.Text) { Tag = document };
          document.Dock = DockStyle.Fill;
          page.Controls.Add(document);
          DocumentArea.TabPages.Add(page);
        }
        page.Text = document.Text;
        if (document == documents.ActiveDocument)
        {
          DocumentArea.SelectedTab = page;
        }
      }
    }

    /// <summary>Runs a component's command; what it throws is reported in the output (the frame goes on).</summary>
    private static void Run(Action command)
    {
      try
      {
        command();
      }
      catch (Exception e)
      {
        torneTec.Common.MessageHandler.MessageHandler.Write("Error: the command failed: " + e.GetType().Name + ": " + e.Message);
      }
    }

    private void RefreshOutput()
    {
      var lines = torneTec.Common.MessageHandler.MessageHandler.Lines;
      if (output.Items.Count != lines.Count)
      {
        output.Items.Clear();
        output.Items.AddRange(lines.Cast<object>().ToArray());
        output.TopIndex = Math.Max(0, output.Items.Count - 1);
      }
    }
  }
}
