// Stand-in for the host program's frame (torneTec.Common.FrameComponent): the site that loads a component, its
// commands and command bindings, and the tool windows it receives. The frame's window is FrameWindow (FrameWindow.cs).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace torneTec.Common.FrameComponent
{
  /// <summary>A component that the frame loads.</summary>
  public interface IFrameComponent
  {
    string Name { get; }
    void SetSite(IFrameComponentSite site);
    void Initialize();
    void Uninitialize();
  }

  /// <summary>The frame as a component sees it.</summary>
  public interface IFrameComponentSite
  {
    event EventHandler ConnectToOtherComponents;
    event EventHandler<CreateUserInterfaceEventArgs> CreateUserInterface;
    event EventHandler RemoveComponentConnections;
    IFrameCommand GetCommand(string commandID);
    FrameCommandBindings Commands { get; }
  }

  /// <summary>A command of the frame (a menu item).</summary>
  public interface IFrameCommand
  {
    string CommandID { get; }
    void AddIcon(Bitmap icon);
    string Caption { get; set; }
    string Tooltip { get; set; }
    string Description { get; set; }
  }

  /// <summary>A window that a component hands to the frame.</summary>
  public interface IWindow
  {
    Guid Guid { get; }
    void SetSite(IToolWindowSite site);
    object WindowContent { get; }
    FrameCommandBindings Commands { get; }
    IKeyboardContext KeyboardContext { get; }
  }

  /// <summary>A tool window.</summary>
  public interface IToolWindow : IWindow
  {
  }

  /// <summary>The frame's side of a tool window: its caption, icon and help topic.</summary>
  public interface IToolWindowSite
  {
    void AddIcon(Bitmap icon);
    string Caption { get; set; }
    string HelpID { get; set; }
  }

  /// <summary>The keyboard actions of a window.</summary>
  public interface IKeyboardContext
  {
  }

  /// <summary>A command of the frame with its texts and icon.</summary>
  public class FrameCommand : IFrameCommand
  {
    public FrameCommand(string commandID) { CommandID = commandID; }
    public string CommandID { get; }
    public string Caption { get; set; }
    public string Tooltip { get; set; }
    public string Description { get; set; }
    public Bitmap Icon { get; private set; }
    public void AddIcon(Bitmap icon) { Icon = icon; }
  }

  /// <summary>Binds a command to the component's handlers for its state and its execution.</summary>
  public class FrameCommandBinding
  {
    public FrameCommandBinding(IFrameCommand command) { Command = command; }
    public IFrameCommand Command { get; }
    public string CommandID { get { return Command.CommandID; } }
    public event EventHandler Executed;
    public event EventHandler<UpdateCommandStateEventArgs> UpdateCommandState;

    /// <summary>Asks the component whether the command is enabled now.</summary>
    public bool QueryEnabled()
    {
      var e = new UpdateCommandStateEventArgs { CommandID = CommandID, IsEnabled = true };
      UpdateCommandState?.Invoke(this, e);
      return e.IsEnabled;
    }

    /// <summary>Runs the command.</summary>
    public void Execute()
    {
      Executed?.Invoke(this, EventArgs.Empty);
    }
  }

  /// <summary>The command bindings of a component.</summary>
  public class FrameCommandBindings : List<FrameCommandBinding>
  {
    public FrameCommandBinding Find(string commandID) { return Find(b => b.CommandID == commandID); }
  }

  /// <summary>Collects the tool windows that the components give the frame.</summary>
  public class CreateUserInterfaceEventArgs : EventArgs
  {
    public Dictionary<string, IToolWindow> ToolWindows { get; } = new Dictionary<string, IToolWindow>();

    /// <summary>Adds a tool window; a component without the window passes null, which is skipped.</summary>
    public void AddToolWindow(string name, IToolWindow toolWindow)
    {
      if (toolWindow != null)
      {
        ToolWindows[name] = toolWindow;
      }
    }
  }

  /// <summary>The question for a command's state.</summary>
  public class UpdateCommandStateEventArgs : EventArgs
  {
    public string CommandID { get; set; }
    public bool IsEnabled { get; set; }
  }

  /// <summary>The frame's side of a tool window.</summary>
  public class ToolWindowSite : IToolWindowSite
  {
    public Bitmap Icon { get; private set; }
    public void AddIcon(Bitmap icon) { Icon = icon; }
    public string Caption { get; set; }
    public string HelpID { get; set; }
  }

  /// <summary>
  /// The frame's site for one component: it hands out the frame's commands, keeps the component's bindings and
  /// raises the component's life-cycle events.
  /// </summary>
  public class FrameComponentSite : IFrameComponentSite
  {
    private readonly Dictionary<string, FrameCommand> commands = new Dictionary<string, FrameCommand>();

    public event EventHandler ConnectToOtherComponents;
    public event EventHandler<CreateUserInterfaceEventArgs> CreateUserInterface;
    public event EventHandler RemoveComponentConnections;

    public FrameCommandBindings Commands { get; } = new FrameCommandBindings();

    /// <summary>The tool windows the component gave, with the sites the frame gave them.</summary>
    public Dictionary<string, ToolWindowSite> ToolWindowSites { get; } = new Dictionary<string, ToolWindowSite>();

    public Dictionary<string, IToolWindow> ToolWindows { get; } = new Dictionary<string, IToolWindow>();

    public IFrameCommand GetCommand(string commandID)
    {
      FrameCommand command;
      if (!commands.TryGetValue(commandID, out command))
      {
        command = new FrameCommand(commandID);
        commands.Add(commandID, command);
      }
      return command;
    }

    /// <summary>The frame has loaded all components: they connect to each other.</summary>
    public void RaiseConnectToOtherComponents() { ConnectToOtherComponents?.Invoke(this, EventArgs.Empty); }

    /// <summary>The frame builds its user interface and takes the components' tool windows.</summary>
    public void RaiseCreateUserInterface()
    {
      var e = new CreateUserInterfaceEventArgs();
      CreateUserInterface?.Invoke(this, e);
      foreach (var pair in e.ToolWindows)
      {
        var site = new ToolWindowSite();
        pair.Value.SetSite(site);
        ToolWindows[pair.Key] = pair.Value;
        ToolWindowSites[pair.Key] = site;
      }
    }

    /// <summary>The frame closes: the components release each other.</summary>
    public void RaiseRemoveComponentConnections() { RemoveComponentConnections?.Invoke(this, EventArgs.Empty); }
  }
}
