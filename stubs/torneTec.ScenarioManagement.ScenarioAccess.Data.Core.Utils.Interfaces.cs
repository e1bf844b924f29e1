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

  public enum ExperimentContentType
  {
    Event,
    LayoutConfiguration,
    Measurement,
    SCEnterManeuverEnv,
    SCEnterMeasurementSetup,
    SCEnterMeasurementSetupLayout,
    SCEnterParameterization,
    SCEnterParameterSet,
    SCEnterPortfolio,
    SCEnterRoadEnv,
    SCEnterTrafficEnv,
    SCEnterTrafficObjects,
    SCEnterTriggerStart,
    SCEnterTriggerStop,
    StartTrigger,
    StopTrigger,
    Trigger,
    Undefined,
    Unknown,
    LayoutConfigurationsContent,
    PlotManager,
    ET_VISU_LAYOUTCONFIGURATION,
    PlotProject,
    VisualizationResource,
    eParameterSet,
    eRoadCatalog,
    eTrafficScenario,
    ectLayoutConfiguration,
    Maneuver,
    ParamSet,
    Road,
    Scenario,
    Data
  }

  public enum ScopeType
  {
    SCOPE_TypeExperiment,
    Session,
    ApplicationContext,
    DataInput,
    Experiment,
    Local,
    ProjectUser,
    Run,
    StandardExperiment,
    SYE_SCOPE_USER,
    eExecutionScope,
    eExperimentScope,
    All
  }

  public enum ConflictResolutionState
  {
    GenerateUnique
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
