// Stand-in for the host program's torneTec.ProjectExperimentInternalLib5 (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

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
    torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem GetItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item, int arg1, int arg2);
  }

  public interface IDSProject
  {

  }

  public interface IDSProject3 : IDSProject
  {
    torneTec.ProjectExperimentInternalLib5.IDSExperiment GetActiveExperiment();
  }

  public interface IDSProjectManager
  {
    torneTec.ProjectExperimentInternalLib5.IDSProject3 GetActiveProject();
  }

  public interface IDSProjectManager3 : IDSProjectManager
  {

  }

  public interface IDSProjectManagerEvents
  {
    void ExperimentUpdated(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ExperimentUpdating(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ProjectUpdated(torneTec.ProjectExperimentInternalLib5.IDSProject project, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ProjectUpdating(torneTec.ProjectExperimentInternalLib5.IDSProject project, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
  }

  public interface IDSProjectManagerEvents2
  {
    int ExperimentActionFinished(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason, int turn);
    void ExperimentUpdated(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ExperimentUpdating(torneTec.ProjectExperimentInternalLib5.IDSExperiment experiment, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ProjectUpdated(torneTec.ProjectExperimentInternalLib5.IDSProject project, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
    void ProjectUpdating(torneTec.ProjectExperimentInternalLib5.IDSProject project, torneTec.ProjectExperimentInternalLib5.UpdateReason reason);
  }

  public interface IDSProjectExperimentSupport
  {
    int CanHandleFile(string fileName, torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem parentItem);
    void Command(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item, string commandID);
    void CommandMultipleItems(IUnknowns items, string commandID);
    void CreateReport(string displayName, torneTec.ProjectExperimentInternalLib5.IDSReportCollector reportStream);
    string EditReportSettings(string displayName);
    void GetReportContentProviders(out IStrings displayNames, out IStrings settings);
    int InsertItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item, torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem parentItem, int flags);
    void ProvideCommands(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item, out IStrings commands, out IStrings ids, out ILongs keys, out string @default);
    void ProvideCommandsMultipleItems(IUnknowns items, out IStrings commands, out IStrings ids, out ILongs keys, out string @default);
    void ProvideWizardPages(torneTec.ProjectExperimentInternalLib5.WizardType purpose, out IUnknowns ppgObjects, out ILongs priorities);
    IStrings QueryImplicitlyDependentFiles(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item);
    void ReadExperimentInformation(torneTec.Common.Serialization.IDSSerialize stream);
    void ReadProjectInformation(torneTec.Common.Serialization.IDSSerialize stream);
    int ReleaseFileForExternalUse(string fileName);
    void ReloadItemData(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item);
    int RemoveItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item);
    void SaveExperimentInformation(torneTec.Common.Serialization.IDSSerialize stream);
    void SaveItemData(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item);
    void SaveProjectInformation(torneTec.Common.Serialization.IDSSerialize stream);
  }

  public interface IDSNavigatorItemDragDropSupport
  {
    int CanDragItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem dragSource);
    int CanDropItem(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem dragSource, torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem dropTarget);
    void ItemDropped(torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem dragSource, torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem dropTarget, int action);
  }

  public interface IDSComponentSupport
  {
    void AddComponent(string componentName, object component);
    void AddDragDropSupport(string componentName, object dragDropSupport);
  }

  public interface IDSReportCollector
  {
    void AddHeading(string text);
    void AddLine(string text);

  }

  public enum UpdateReason
  {
    Closed,
    Closing,
    Created,
    Opened,
    UPDATEREASON_CLOSE,
    UPDATEREASON_NEW,
    URE_CLOSE_EXPERIMENT,
    URE_OPEN_EXPERIMENT
  }

  public enum WizardType
  {

  }

  public enum DsENavigatorScope
  {
    nsPRIVATE
  }

  public enum DsEReturnCodes
  {
    rFALSE,
    rTRUE
  }

  public static class DSConstants
  {
    public static string COLLECTION_FILE_EXTENSION { get; set; }
    public static int NIF_ROOT { get; set; }
  }

  public enum MdldProjectItemType
  {
    mdiLAY,
    mdiLAYOUT,
    mdiLAYOUTS,
    mdiMESSAGES,
    mdiNODE,
    mdiRECMEASUREMENT,
    mdiSTART_TRIGGER,
    mdiSTART_TRIGGERS,
    mdiSTOP_TRIGGER,
    mdiSTOP_TRIGGERS,
    mdiTRACES,
    Layout,
    Measurement,
    StartTrigger,
    StopTrigger
  }
}
