using torneTec.Common.DataTypes;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using torneTec.ProjectExperimentInternalLib5;
using Xunit;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// Does the host's part once for the whole run: the component binds its commands in a process-wide registry, so
  /// the host loads it once per process. It is torn down (RemoveComponentConnections) when the run ends.
  /// </summary>
  public sealed class HostFixture : IDisposable
  {
    public HostFixture()
    {
      MessageHandler.Interactive = false;
      ProjectFolder = Path.Combine(Path.GetTempPath(), "PlotManagerTests-" + Guid.NewGuid().ToString("N"));
      // The project's model (Models/Simulink) is the parametrization's active model.
      string models = Directory.CreateDirectory(Path.Combine(ProjectFolder, "Models", "Simulink")).FullName;
      foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(HostFixture).Assembly.Location), "Data", "Model")))
      {
        File.Copy(file, Path.Combine(models, Path.GetFileName(file)));
      }
      Project = new ProjectManager(ProjectFolder);
      Site = Host.Load(Project);
      Facade = new PlotManagerFacade();
      Facade.SetSite(Site);
      Site.RaiseConnectToOtherComponents();
      Site.RaiseCreateUserInterface();
      Project.OpenExperiment();
    }

    public string ProjectFolder { get; }
    public ProjectManager Project { get; }
    public FrameComponentSite Site { get; }
    public PlotManagerFacade Facade { get; }

    /// <summary>The component's configuration manager (as the facade holds it).</summary>
    public ILayoutConfigurationManager Configurations
    {
      get
      {
        return (ILayoutConfigurationManager)typeof(PlotManagerFacade)
          .GetField("layoutConfigurationManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Facade);
      }
    }

    /// <summary>
    /// Leaves the experiment without a configuration and the project without files but its model, as a test that
    /// changed them must leave it for the next.
    /// </summary>
    public void Reset()
    {
      if (Configurations.ActiveLayoutConfiguration != null)
      {
        Configurations.CloseConfiguration(CloseOptions.Discard);
        Configurations.RemoveConfigurationReference();
      }
      Project.ActiveContents.Clear();
      foreach (string folder in Directory.GetDirectories(ProjectFolder).Where(f => Path.GetFileName(f) != "Models"))
      {
        Directory.Delete(folder, true);
      }
      File.Delete(Path.Combine(ProjectFolder, "Experiment.links"));
      MessageHandler.Answers.Clear();
      torneTec.Common.DSCRestrictedFileDialogWrapper.Answers.Clear();
      DialogFailure = null;
    }

    /// <summary>What the user's action on a dialog threw (see <see cref="WhenShown"/>).</summary>
    public Exception DialogFailure { get; private set; }

    /// <summary>
    /// Acts as the user on the next shown dialog of a kind, from inside its modal loop; a failure is
    /// kept in <see cref="DialogFailure"/> and closes the dialog.
    /// </summary>
    public void WhenShown<TForm>(Action<TForm> user) where TForm : Form
    {
      EventHandler idle = null;
      idle = (sender, e) =>
      {
        TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
        if (form == null)
        {
          return;
        }
        Application.Idle -= idle;
        try
        {
          user(form);
        }
        catch (Exception exception)
        {
          DialogFailure = exception;
          form.Close();
        }
      };
      Application.Idle += idle;
    }

    /// <summary>Checks a file against a schema that the plug-in ships (throws when it is not valid).</summary>
    public static void Validate(string file, string schema)
    {
      var schemas = new System.Xml.Schema.XmlSchemaSet();
      schemas.Add(null, Path.Combine(Path.GetDirectoryName(typeof(HostFixture).Assembly.Location), "Schemas", schema));
      System.Xml.Schema.Extensions.Validate(System.Xml.Linq.XDocument.Load(file), schemas, (sender, e) => throw e.Exception);
    }

    /// <summary>The ids of the commands that the item's context menu offers, as the frame asks the component.</summary>
    public List<string> Commands(string path, out string defaultId)
    {
      NavigatorItem item = Project.Find(path);
      ((IDSProjectExperimentSupport)Project.ComponentOf(item)).ProvideCommands(item, out IStrings captions, out IStrings ids, out ILongs keys, out defaultId);
      return ids.Cast<string>().ToList();
    }

    /// <summary>Runs a command of the item's context menu as the frame does; the item must offer it.</summary>
    public void NavigatorCommand(NavigatorItem item, string command)
    {
      var component = (IDSProjectExperimentSupport)Project.ComponentOf(item);
      component.ProvideCommands(item, out IStrings captions, out IStrings ids, out ILongs keys, out string defaultId);
      Assert.Contains(command, ids.Cast<string>());
      component.Command(item, command);
    }

    public void NavigatorCommand(string path, string command)
    {
      NavigatorCommand(Project.Find(path), command);
    }

    /// <summary>Runs a bound command as the frame does.</summary>
    public void Execute(string commandID)
    {
      Site.Commands.Find(commandID).Execute();
    }

    public bool IsEnabled(string commandID)
    {
      return Site.Commands.Find(commandID).QueryEnabled();
    }

    public void Dispose()
    {
      Site.RaiseRemoveComponentConnections();
      Directory.Delete(ProjectFolder, true);
    }
  }

  [CollectionDefinition("Host")]
  public class HostCollection : ICollectionFixture<HostFixture>
  {
  }
}
