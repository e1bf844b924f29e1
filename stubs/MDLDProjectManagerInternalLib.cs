// Stand-in for the host program's MDLDProjectManagerInternalLib (declarations the plug-in uses).
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace MDLDProjectManagerInternalLib
{
  /// <summary>Properties of a navigator node, as flags of its item.</summary>
  [Flags]
  public enum DsENodeProperties
  {
    DsNPFlagAlias = 1,
    /// <summary>The user may work with the node (its commands are offered).</summary>
    npACCESSABLE = 32,
    npEXPANDED = 64
  }

  public interface IDSExperimentConfiguration
  {
    string this[int contentType, object reserved] { get; }
  }

  public interface IDSExperimentContentSupport
  {

  }

  public interface IDSExperimentModification
  {
    void AddNode(string parentNodePath, string nodeName, string arg2, int arg3);
    torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem GetNodeProperties(string relativePath, string arg1);
    void ModifyNodeProperties(string nodeName, string arg1, int arg2, bool enable, bool recursive);
    void RemoveNode(string nodePath, string arg1);
  }


  public interface IDSExperimentConfigurationEvents
  {
    void ActiveContentChanged(int contentType);
    void ActiveModelChanged();
    void Activate(string filePath);
    void Modify(string filePath);
    void Open(string filePath);
    IStrings GetReferencedItems(torneTec.ModelDesk.BaseLibraries.ProjectAccess.ReferencedItemTypes itemType);
  }
}
