// Stand-in for the host program's torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces
{
  public interface IApplicationWrapper
  {
    string Version { get; }
  }

  public interface IFileWrapper
  {
    bool Exists(string filePathWithName);
  }

  /// <summary>The kind of content the host keeps for a component: PlotManager's own files, or another component's.</summary>
  public enum ExperimentContentType
  {
    Undefined = 0,
    Unknown = Undefined,
    /// <summary>PlotManager: a layout configuration (the plug-in's main document; also what CreateFile makes).</summary>
    SCEnterParameterization = 1,
    LayoutConfiguration = SCEnterParameterization,
    LayoutConfigurationsContent = SCEnterParameterization,
    ET_VISU_LAYOUTCONFIGURATION = SCEnterParameterization,
    ectLayoutConfiguration = SCEnterParameterization,
    Measurement = SCEnterParameterization,
    /// <summary>PlotManager: a layout (a visualization resource of the layouter).</summary>
    SCEnterMeasurementSetupLayout = 2,
    PlotManager = SCEnterMeasurementSetupLayout,
    VisualizationResource = SCEnterMeasurementSetupLayout,
    /// <summary>PlotManager: a capture (recorded MAT file).</summary>
    SCEnterMeasurementSetup = 3,
    PlotProject = SCEnterMeasurementSetup,
    /// <summary>PlotManager: a start trigger rule.</summary>
    SCEnterTriggerStart = 4,
    StartTrigger = SCEnterTriggerStart,
    Trigger = SCEnterTriggerStart,
    /// <summary>PlotManager: a stop trigger rule.</summary>
    SCEnterTriggerStop = 5,
    StopTrigger = SCEnterTriggerStop,
    Event = SCEnterTriggerStop,
    /// <summary>PlotManager: the collection (portfolio) file beside a layout (.cdc).</summary>
    SCEnterPortfolio = 6,
    /// <summary>Road generator: a road.</summary>
    SCEnterRoadEnv = 7,
    eRoadCatalog = SCEnterRoadEnv,
    Road = SCEnterRoadEnv,
    /// <summary>Traffic editor: a traffic scenario.</summary>
    SCEnterTrafficEnv = 8,
    eTrafficScenario = SCEnterTrafficEnv,
    Scenario = SCEnterTrafficEnv,
    /// <summary>Traffic editor: traffic objects.</summary>
    SCEnterTrafficObjects = 9,
    /// <summary>Maneuver editor: a maneuver.</summary>
    SCEnterManeuverEnv = 10,
    Maneuver = SCEnterManeuverEnv,
    /// <summary>Parameterization: a parameter set.</summary>
    SCEnterParameterSet = 11,
    eParameterSet = SCEnterParameterSet,
    ParamSet = SCEnterParameterSet,
    /// <summary>The component's data storage as a whole (the root of its files).</summary>
    Data = 12
  }

  /// <summary>Where the host keeps or looks up a file: the experiment, the user, the application, an execution, or everywhere.</summary>
  public enum ScopeType
  {
    /// <summary>The experiment with its pool: where PlotManager's layouts, captures and trigger rules are written and read.</summary>
    Experiment = 0,
    SCOPE_TypeExperiment = Experiment,
    StandardExperiment = Experiment,
    eExperimentScope = Experiment,
    Session = Experiment,
    Local = Experiment,
    Run = Experiment,
    DataInput = Experiment,
    /// <summary>The user's files (layout configurations are saved and listed here).</summary>
    SYE_SCOPE_USER = 1,
    ProjectUser = SYE_SCOPE_USER,
    /// <summary>The application (the file dialogs' root).</summary>
    ApplicationContext = 2,
    /// <summary>An execution of the experiment (parameter sets).</summary>
    eExecutionScope = 3,
    /// <summary>Every scope.</summary>
    All = 4
  }

  /// <summary>What AddFile does when the name is taken; passed in AddFile's flags, beside <see cref="torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ItemFlags"/>.</summary>
  public enum ConflictResolutionState
  {
    /// <summary>Give the added file a unique name (value apart from ItemFlags.OVERWRITE_ON_CREATION).</summary>
    GenerateUnique = 2
  }

  public enum ExperimentActivationOptions
  {
    IgnoreErrors_Silent = 1
  }

  public interface IApplicationWrapperHolder
  {
    IApplicationWrapper Instance { get; }
  }

  public interface IFileInfoWrapper
  {
    void CreateDirectory();
    bool DirectoryExists { get; }
    bool Exists { get; }
    string Name { get; }
  }

  public interface IFileInfoWrapperFactory
  {
    torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IFileInfoWrapper Create(string xmlFileName);
  }

  public interface IFileWrapperHolder
  {
    IFileWrapper Instance { get; }
  }

  public interface IPathWrapper
  {
    string GetFileNameWithoutExtension(string layoutConfiguration);
  }

  public interface IPathWrapperHolder
  {
    torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IPathWrapper Instance { get; }
  }

  public interface IXmlWriterWrapper
  {
    void Close();
    void WriteEndElement();
    void WriteStartElement(string arg0);
    void WriteElementString(string arg0, string arg1);
  }

  public interface IXmlWriterWrapperFactory
  {
    torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlWriterWrapper Create(string filePathWithName, System.Xml.XmlWriterSettings xmlSettings);
  }
}
