// Stand-in for the host program's frame window: a menu of the components' bound commands (caption, icon, enabled
// state asked before the menu opens), the project navigator with the context menus that the components provide, the
// tool windows, the layouter's documents and the output lines of the message handler. Host.Load sets up the host's
// services for a project.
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
      return new FrameComponentSite();
    }
  }

  /// <summary>The frame's window.</summary>
  public class FrameWindow : Form
  {
    private readonly FrameComponentSite site;
    private readonly ProjectManager project;
    private readonly ToolStripMenuItem commandMenu = new ToolStripMenuItem("Plot Manager");
    private readonly TreeView navigator = new TreeView { Dock = DockStyle.Fill };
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

      var left = new Panel { Dock = DockStyle.Left, Width = 460 };
      toolWindows.Dock = DockStyle.Bottom;
      toolWindows.Height = 330;
      left.Controls.Add(navigator);
      left.Controls.Add(toolWindows);
      DocumentArea = new TabControl { Dock = DockStyle.Fill };
      output.Dock = DockStyle.Bottom;
      output.Height = 160;
      Controls.Add(DocumentArea);
      Controls.Add(output);
      Controls.Add(left);
      Controls.Add(menu);
      MainMenuStrip = menu;

      navigator.NodeMouseClick += (s, e) => { if (e.Button == MouseButtons.Right) ShowContextMenu(e.Node, e.Location); };
      project.TreeChanged += (s, e) => RefreshNavigator();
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
        item.Click += (s, e) => binding.Execute();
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
        menuItem.Click += (s, e) => component.Command(item, id);
        menu.Items.Add(menuItem);
      }
      menu.Show(navigator, location);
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
