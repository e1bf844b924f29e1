/*
 * Checks what the loaded component registers with the frame: its commands, a tool window and the
 * navigator root. It also checks the command states while no configuration is active. Neither test
 * resets the host, so both read the shared fixture as it stands.
 */
using System.Linq;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  [Collection("Host")]
  public class StartTests
  {
    private readonly HostFixture host;

    public StartTests(HostFixture host)
    {
      this.host = host;
    }

    [Fact]
    public void LoadedComponentGivesTheFrameItsCommandsToolWindowAndNavigatorRoot()
    {
      // This is an exact count of frame commands, so adding or removing a command must change it.
      Assert.Equal(49, host.Site.Commands.Count);
      var save = (torneTec.Common.FrameComponent.FrameCommand)host.Site.GetCommand("PlotManager.Command.StartPlotting");
      Assert.False(string.IsNullOrEmpty(save.Caption));
      Assert.NotNull(save.Icon);
      Assert.Contains("TriggerEditControl", host.Site.ToolWindows.Keys);
      Assert.False(string.IsNullOrEmpty(host.Site.ToolWindowSites["TriggerEditControl"].Caption));
      Assert.NotNull(host.Project.Find("Simulation Results"));
      // Single fails unless exactly one component is registered with the project, and that
      // component must be the host's facade.
      Assert.Same(host.Facade, host.Project.Components.Values.Single());
    }

    [Fact]
    public void CommandStatesFollowTheConfiguration()
    {
      // No configuration is active: nothing to open, save or plot; a new one can be made or activated.
      Assert.False(host.IsEnabled("PlotManager.Command.StartPlotting"));
      Assert.False(host.IsEnabled("PlotManager.Command.Save"));
      Assert.True(host.IsEnabled("PlotManager.Command.Activate"));
    }
  }
}
