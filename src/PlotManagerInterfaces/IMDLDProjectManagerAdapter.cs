/*
 * Declares the plug-in's bridge to the host project tree. Through it the plug-in adds and removes
 * files, links and sub-links, and activates items and reads the active one for each
 * ExperimentContentType. It can also mark items dirty, query storage paths and available objects,
 * import files and change node properties. Files are addressed by relative path together with a
 * ScopeType and a content type, while links are addressed by node name or node path. It also
 * reports the product version and whether a pooled file of a FileTypes kind is missing.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  public interface IMDLDProjectManagerAdapter
  {
    /// <summary>
    /// The two AddFile overloads differ only in the trailing int flags argument.
    /// </summary>
    bool AddFile(string relativeFileName, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType);
    string GetProductVersion();
    bool RemoveFile(string relativeFilePath);
    bool RemoveLink(string nodeName);
    bool SetItemDirtyFlag(bool setDirtyFlag, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, string nodeName);
    bool AddLink(string nodeName, string fileName);
    bool AddSubLink(string nodePath, string relativeFileName);
    bool IsFileInPoolMissing(string fileName, torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType);
    /// <summary>
    /// Unlike AddSubLink, which takes a node path and a relative file name, removal names the link
    /// with its extension and also needs a FileTypes kind and the active layout configuration.
    /// </summary>
    bool RemoveSubLink(torneTec.ModelDesk.PlotManagerInterfaces.FileTypes fileType, string linkNameWithExtension, string activeLayoutConfiguration);
    bool AddFile(string relativeFileName, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, int flags);
    /// <summary>
    /// The two GetAvailableObjects overloads differ in input and output. This one takes an int
    /// visible argument and returns IStrings, while the other returns an untyped sequence of
    /// object.
    /// </summary>
    IStrings GetAvailableObjects(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, int visible);
    IEnumerable<object> GetAvailableObjects(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType);
    bool ActivateItem(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, string itemName);
    string GetActiveContent(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType);
    bool AddNodeUnderReferencedLC(torneTec.ProjectExperimentInternalLib5.MdldProjectItemType itemType, string name, string parentName);
    /// <summary>
    /// Parameter order is content type, then scope, then extension. This is the reverse of
    /// AddFile's scope-then-content-type order, so check the order when calling it.
    /// </summary>
    string GetStoragePath(torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType contentType, torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType scope, string extension);
    /// <summary>
    /// Returns a ProjectDataSupportResult rather than a bool, and receives an ITriggerSerializer
    /// from the caller alongside the DataFileType filter.
    /// </summary>
    torneTec.ModelDesk.ProjectAccessInterfaces.Enums.ProjectDataSupportResult ImportFile(string filePath, torneTec.ModelDesk.ProjectAccessInterfaces.Enums.DataFileType typeFilter, torneTec.ModelDesk.PlotManagerInterfaces.ITriggerSerializer triggerSerializer);
    /// <summary>
    /// Returns void, so unlike the other mutators here it gives the caller no success flag.
    /// </summary>
    void ModifyNodeProperties(string nodeName, MDLDProjectManagerInternalLib.DsENodeProperties nodeProperties, bool enable, bool recursive);
    void Dispose();
  }
}
