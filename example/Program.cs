// The example host: it does the host's part of loading the PlotManager plug-in and no more.
using System;
using System.IO;
using System.Windows.Forms;
using torneTec.Common.FrameComponent;
using torneTec.ModelDesk.PlotManager;
using torneTec.ProjectExperimentInternalLib5;

internal static class Program
{
  [STAThread]
  private static void Main(string[] args)
  {
    // The project folder is the first argument if one is given; otherwise it is a fixed folder
    // under the temp path.
    string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "PlotManagerProject");
    var project = new ProjectManager(folder);
    FrameComponentSite site = Host.Load(project);
    var window = new FrameWindow(site, project);

    var component = new PlotManagerFacade();
    // The component gets its site before the site raises the connect and create-user-interface
    // events.
    component.SetSite(site);
    site.RaiseConnectToOtherComponents();
    site.RaiseCreateUserInterface();
    window.ShowUserInterface();
    project.OpenExperiment();

    // Component connections are removed when the window closes, which ends Application.Run.
    window.FormClosed += (sender, e) => site.RaiseRemoveComponentConnections();
    Application.Run(window);
  }
}
