// Stand-in for the host program's torneTec.Common.FrameComponent (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.Common.FrameComponent
{
  public interface IFrameComponent
  {
    string Name { get; }
    void SetSite(torneTec.Common.FrameComponent.IFrameComponentSite site);
    void Initialize();
    void Uninitialize();
  }

  public interface IFrameComponentSite
  {
    event /*delegate void (object sender, System.EventArgs e)*/System.EventHandler ConnectToOtherComponents;
    event /*delegate void (object sender, torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs e)*/System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs> CreateUserInterface;
    torneTec.Common.FrameComponent.IFrameCommand GetCommand(string commandID);
    event /*delegate void (object sender, System.EventArgs e)*/System.EventHandler RemoveComponentConnections;
    FrameCommandBindings Commands { get; }
  }

  public interface IFrameCommand
  {
    string CommandID { get; }
    void AddIcon(System.Drawing.Bitmap icon);
    string Caption { get; set; }
    string Tooltip { get; set; }
    string Description { get; set; }
  }

  public interface IWindow
  {
    System.Guid Guid { get; }
    void SetSite(torneTec.Common.FrameComponent.IToolWindowSite site);
    object WindowContent { get; }
    torneTec.Common.FrameComponent.FrameCommandBindings Commands { get; }
    torneTec.Common.FrameComponent.IKeyboardContext KeyboardContext { get; }
  }

  public interface IToolWindow : IWindow
  {

  }

  public interface IToolWindowSite
  {
    void AddIcon(System.Drawing.Bitmap iMG_Trigger);
    string Caption { get; set; }
    string HelpID { get; set; }
  }

  public interface IKeyboardContext
  {

  }

  public class FrameCommandBinding
  {
    public FrameCommandBinding(torneTec.Common.FrameComponent.IFrameCommand arg0) { }
    public string CommandID { get; set; }
    public event /*delegate void (object sender, System.EventArgs e)*/System.EventHandler Executed;
    public event /*delegate void (object sender, torneTec.Common.FrameComponent.UpdateCommandStateEventArgs e)*/System.EventHandler<torneTec.Common.FrameComponent.UpdateCommandStateEventArgs> UpdateCommandState;
  }

  public class FrameCommandBindings
  {
    public void Add(torneTec.Common.FrameComponent.FrameCommandBinding binding) { throw new System.NotImplementedException(); }
  }

  public class CreateUserInterfaceEventArgs : System.EventArgs
  {
    public void AddToolWindow(string name, torneTec.Common.FrameComponent.IToolWindow toolWindow) { throw new System.NotImplementedException(); }
  }

  public class UpdateCommandStateEventArgs : System.EventArgs
  {
    public string CommandID { get; set; }
    public bool IsEnabled { get; set; }
  }
}
