/*
 * Imports files into the project tree and forwards tree operations on files, links and nodes to
 * project data services reached through singleton component collections. Each forwarding method
 * checks that its service is present, turns any exception into a user message, and returns false,
 * null or an empty value instead of throwing. An import goes from ImportFile through
 * MigrationNeeded, then either straight to HandleImportFile or through ConvertAndImportFile, which
 * migrates a temporary copy and then hands it to HandleImportFile. HandleImportFile copies the
 * file into the project folder with HandleFileActions and then registers it with AddFile. The
 * answers "to all" given to the overwrite and migration prompts are kept in OverwriteOnImport and
 * convertOnImport until EndSupport resets them. SetSerializationHelper must have supplied a helper
 * before ImportFile or IsFileInPoolMissing is used, because both build paths through it.
 */
using System;
using System.IO;
using System.Windows;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.Common.Configuration;
using torneTec.Common.ComBase;
using torneTec.Common.DataTypes;
using torneTec.Common.MessageHandler;
using torneTec.Common.ServiceProvider;
using torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using torneTec.ModelDesk.ProjectAccessInterfaces.Interfaces;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    /// <summary>
    /// Interface for communication between PlotManager and InternalLib
    /// </summary>
    public partial class MDLDProjectManagerAdapter : IDisposable
    {
        /// <summary>
        /// Receives every error, question and result message this class raises. The value returned
        /// by its Submit call carries the dialog answer that the overwrite and migration prompts
        /// act on. Dispose clears it.
        /// </summary>
        private IMessageWrapperExt messageWrapper;
        /// <summary>
        /// Builds the absolute and relative project paths for imported files and runs the XSD
        /// checks. It is only ever assigned through SetSerializationHelper.
        /// </summary>
        private ISerializationHelper serializationHelper;
        /// <summary>
        /// Remembered answer to the migrate-on-import question for the current import session.
        /// ConvertAndImportFile reads and updates it, and EndSupport sets it back to PerFile so the
        /// next session asks again.
        /// </summary>
        private ImportState convertOnImport = ImportState.PerFile;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="messageWrapper"></param>
        /// <param name="migrationManager"></param>
        public MDLDProjectManagerAdapter(IMessageWrapperExt messageWrapper,
            IMigrationManager migrationManager)
        {
            // Both references are stored as given, with no null check here.
            this.messageWrapper = messageWrapper;
            this.migrationManager = migrationManager;
        }

        /// <summary>
        /// Set SerializationHelper
        /// </summary>
        /// <value>Set SerializationHelper</value>
        public ISerializationHelper SetSerializationHelper
        {
            set
            {
                // A null value is ignored, so a helper set earlier stays in place. For example,
                // setting a helper and then null keeps the first helper.
                if (value != null)
                {
                    this.serializationHelper = value;
                }
            }
        }

        /// <summary>
        /// If experiment state changing
        /// </summary>
        /// <value>If experiment state changing</value>
        public bool ExperimentStateChanging
        {
            get;
            set;
        }
        /// <summary>
        /// Get OverwriteOnImport State
        /// </summary>
        public ImportState OverwriteOnImport { get; set; } = ImportState.PerFile;

        /// <summary>
        /// Get storage path
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="scope"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public String GetStoragePath(ExperimentContentType contentType, ScopeType scope, String extension)
        {
            String storagepath = null;
            // A null extension returns null without calling the service. An empty string still
            // passes this check, and ActivateItem relies on that. The component name comes from
            // GetComponentNameByContentType, which gives an empty string for content types it does
            // not map.
            if (extension != null && ComponentsCollectionAdapter.Instance.ProjectDataSupply != null)
            {
                try
                {
                    storagepath = ComponentsCollectionAdapter.Instance.ProjectDataSupply.GetStoragePath(this.GetComponentNameByContentType(contentType), scope, extension);
                }
                catch (Exception ee)
                {
                    // The exception is reported to the user instead of being rethrown, so the
                    // caller only sees the null result. The other forwarding methods in this class
                    // follow the same report-and-return pattern.
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return storagepath;
        }

        /// <summary>
        /// Add file
        /// </summary>
        /// <param name="relativeFileName"></param>
        /// <param name="scope"></param>
        /// <param name="contentType"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public bool AddFile(String relativeFileName, ScopeType scope, ExperimentContentType contentType, int flags)
        {
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null)
            {
                try
                {
                    // The file is registered under this component's fixed name. Flags are
                    // forwarded unchanged; HandleImportFile passes its ItemFlags value cast to
                    // int, for example OVERWRITE_ON_CREATION for portfolio files.
                    ComponentsCollectionAdapter.Instance.ProjectDataSupply.AddFile("PlotManager", relativeFileName, scope, contentType, flags);
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Add link
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool AddLink(String nodeName, String fileName)
        {
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null)
            {
                try
                {
                    // SetLink reports success with a return code, and only 0 counts as success.
                    // Any other code makes this method return false without a message, unlike a
                    // thrown exception, which is reported.
                    return (0 == ComponentsCollectionAdapter.Instance.ProjectDataSupply.SetLink(nodeName, "PlotManager", fileName));
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Remove link
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public bool RemoveLink(String nodeName)
        {
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null)
            {
                try
                {
                    // RemoveLink returns nothing, so success here means only that no exception was
                    // thrown.
                    ComponentsCollectionAdapter.Instance.ProjectDataSupply.RemoveLink(nodeName, "PlotManager");
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Modify node properties
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeProperties"></param>
        /// <param name="enable"></param>
        /// <param name="recursive"></param>
        public void ModifyNodeProperties(String nodeName, MDLDProjectManagerInternalLib.DsENodeProperties nodeProperties, bool enable, bool recursive)
        {
            if (ComponentsCollectionAdapterExtensions.Instance.ExperimentModification != null)
            {
                try
                {
                    // The node property flags are passed to the service as a plain Int32. The
                    // method has no result, so a caller can learn of a failure only through the
                    // submitted message.
                    ComponentsCollectionAdapterExtensions.Instance.ExperimentModification.ModifyNodeProperties(nodeName, "PlotManager", (Int32)nodeProperties, enable, recursive);
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
        }

        /// <summary>
        /// Get node properties
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public IDSNavigatorItem GetNodeProperties(ExperimentContentType contentType, string nodeName)
        {
            if (ComponentsCollectionAdapterExtensions.Instance.ExperimentModification != null)
            {
                try
                {
                    // The node name is resolved beneath the active layout configuration. For
                    // example, with active configuration file "LC1.xml" and a layout node "A.lay",
                    // the path becomes "LC1.xml\" plus the layouts folder plus "\A.lay".
                    string relativePath = this.GetRelativeExperimentPath(contentType, nodeName);
                    return ComponentsCollectionAdapterExtensions.Instance.ExperimentModification.GetNodeProperties(relativePath, "PlotManager");
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return null;
        }

        /// <summary>
        /// Set item dirty flag
        /// </summary>
        /// <param name="setDirtyFlag"></param>
        /// <param name="contentType"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Boolean SetItemDirtyFlag(Boolean setDirtyFlag, ExperimentContentType contentType, String nodeName)
        {
            Boolean result = false;

            try
            {
                // Uses GetNodeProperties, which reports its own exceptions and returns null on
                // failure. Then null leads to a false result with no second message.
                torneTec.ProjectExperimentInternalLib5.IDSNavigatorItem item = this.GetNodeProperties(contentType, nodeName);

                if (item != null)
                {
                    // Modified holds an int, so true is written as 1 and false as 0. Both branches
                    // return true once a node is found, so the result says whether the node
                    // exists, not whether the flag changed.
                    if (setDirtyFlag)
                    {
                        item.Modified = Convert.ToInt32(true);
                        result = true;
                    }
                    else
                    {
                        item.Modified = Convert.ToInt32(false);
                        result = true;
                    }
                }

            }
            catch (Exception ee)
            {
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().ToString(), ee.TargetSite?.ToString(), ee.Message), DialogResultCode.OK);
            }

            return result;
        }

        /// <summary>
        /// Add node
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="nodeName"></param>
        /// <param name="parentNodePath"></param>
        /// <returns></returns>
        public Boolean AddNode(MdldProjectItemType itemType, string nodeName, string parentNodePath)
        {
            // A null name or parent path returns false without calling the service. The service
            // takes the parent path first and then the name, the reverse of this method's
            // parameters, and the item type is passed as an Int32.
            if (ComponentsCollectionAdapterExtensions.Instance.ExperimentModification != null && nodeName != null && parentNodePath != null)
            {
                try
                {
                    ComponentsCollectionAdapterExtensions.Instance.ExperimentModification.AddNode(parentNodePath, nodeName, "PlotManager", (Int32)itemType);
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Remove node
        /// </summary>
        /// <param name="nodePath"></param>
        /// <returns></returns>
        public Boolean RemoveNode(string nodePath)
        {
            if (ComponentsCollectionAdapterExtensions.Instance.ExperimentModification != null && nodePath != null)
            {
                try
                {
                    // The node is removed under this component's name. Success means only that the
                    // call did not throw.
                    ComponentsCollectionAdapterExtensions.Instance.ExperimentModification.RemoveNode(nodePath, "PlotManager");
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Add sub link
        /// </summary>
        /// <param name="nodePath"></param>
        /// <param name="relativeFileName"></param>
        /// <returns></returns>
        public Boolean AddSubLink(string nodePath, string relativeFileName)
        {
            // All three values must be non-null. Callers such as AddSubLinkToFolder pass node
            // paths joined with "/" and file paths joined with "\".
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null && nodePath != null && relativeFileName != null)
            {
                try
                {
                    ComponentsCollectionAdapter.Instance.ProjectDataSupply.AddSubLink(nodePath, "PlotManager", relativeFileName);
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Remove file
        /// </summary>
        /// <param name="relativeFilePath"></param>
        /// <returns></returns>
        public Boolean RemoveFile(string relativeFilePath)
        {
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null && relativeFilePath != null)
            {
                try
                {
                    // Removal always uses experiment scope and a fixed final argument, whatever
                    // kind of file the path names.
                    ComponentsCollectionAdapter.Instance.ProjectDataSupply.RemoveFile("PlotManager", relativeFilePath, ScopeType.SCOPE_TypeExperiment, true);
                    return true;
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Remove sub link
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="linkNameWithExtension"></param>
        /// <param name="activeLayoutConfiguration"></param>
        /// <returns></returns>
        public Boolean RemoveSubLink(FileTypes fileType, String linkNameWithExtension, String activeLayoutConfiguration)
        {
            // A null link name or layout configuration returns false without touching the project.
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null && linkNameWithExtension != null && activeLayoutConfiguration != null)
            {
                String nodePath = null;

                if (FileTypes.LayoutFile == fileType)
                {
                    // The sub-link is removed from the node of the active layout configuration
                    // that matches the file type; other file types return false without calling
                    // the project.
                    nodePath = activeLayoutConfiguration + "/" + Resources.IDS_DIR_EXP_LAOYUTS;
                }
                else if (FileTypes.MeasFile == fileType)
                {
                    nodePath = activeLayoutConfiguration + "/" + Resources.IDS_DIR_EXP_MEASUREMENTS;
                }
                else if (FileTypes.StartTrigFile == fileType)
                {
                    nodePath = activeLayoutConfiguration + "/" + Resources.IDS_DIR_EXP_START_TRIGGER;
                }
                else if (FileTypes.StopTrigFile == fileType)
                {
                    nodePath = activeLayoutConfiguration + "/" + Resources.IDS_DIR_EXP_STOP_TRIGGER;
                }
                else
                {
                    return false;
                }

                if (nodePath != null)
                {
                    try
                    {
                        // The sub-link is removed from the node path built above, joined with "/"
                        // in the same form AddSubLinkToFolder uses.
                        ComponentsCollectionAdapter.Instance.ProjectDataSupply.RemoveSubLink(nodePath, "PlotManager", linkNameWithExtension);
                        return true;
                    }
                    catch (Exception ee)
                    {
                        this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get all the available objects
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="contentType"></param>
        /// <param name="visible"></param>
        /// <returns></returns>
        public IStrings GetAvailableObjects(ScopeType scope, ExperimentContentType contentType, int visible)
        {
            // Starts with an empty collection, so a missing service or a thrown exception gives an
            // empty list rather than null, and callers such as IsFileInPoolMissing can enumerate
            // the result directly.
            IStrings availableObjects = new StringsClass();
            if (ComponentsCollectionAdapter.Instance.ProjectDataSupply != null)
            {
                try
                {
                    // The owning component is chosen from the content type, so trigger, layout and
                    // measurement queries run under this component's name, and traffic or road
                    // queries run under the names mapped in GetComponentNameByContentType.
                    availableObjects = ComponentsCollectionAdapter.Instance.ProjectDataSupply.GetAvailableObjects(this.GetComponentNameByContentType(contentType), scope, contentType, visible, null);
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return availableObjects;
        }

        /// <summary>
        /// Get active content
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public String GetActiveContent(ExperimentContentType contentType)
        {
            string result = string.Empty;

            if (ComponentsCollectionAdapterExtensions.Instance.ExperimentConfiguration != null)
            {
                try
                {
                    // The configuration indexer is read with the content type as an int and a null
                    // second key.
                    result = ComponentsCollectionAdapterExtensions.Instance.ExperimentConfiguration[(int)contentType, null];

                    // A missing entry becomes an empty string, so callers such as
                    // GetRelativeExperimentPath only need an IsNullOrEmpty check.
                    if (result == null)
                    {
                        result = string.Empty;
                    }
                }
                catch (Exception ee)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ee.GetType().FullName, ee.Source, ee.Message), DialogResultCode.OK);
                }
            }
            return result;
        }

        /// <summary>
        /// Activate item
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public bool ActivateItem(ExperimentContentType contentType, String itemName)
        {
            bool result = false;

            // Only three content types are handled. Any other type falls through and returns false
            // without a message.
            switch (contentType)
            {
                // The parameter-set branch does nothing, and leaves result false, if the project
                // data supply does not offer IParameterSetSupport.
                case ExperimentContentType.SCEnterParameterSet:
                    {
                        try
                        {
                            // The parameter-set service is the project data supply itself, used
                            // only when it also implements IParameterSetSupport.
                            IParameterSetSupport parameterSetSupport = ComponentsCollectionAdapter.Instance.ProjectDataSupply as IParameterSetSupport;
                            if (parameterSetSupport != null)
                            {
                                parameterSetSupport.Activate(itemName, string.Empty);
                                result = true;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.Source, ex.Message), DialogResultCode.OK);
                        }
                        break;
                    }

                case ExperimentContentType.SCEnterRoadEnv:
                    {
                        try
                        {
                            // The road file path is the experiment storage path for road content
                            // plus "\" and the item name. For example, storage path "D:\Exp\Road"
                            // and item "r1" give "D:\Exp\Road\r1". A null storage path leaves just
                            // "\r1".
                            string newRoadMDFFile = this.GetStoragePath(ExperimentContentType.SCEnterRoadEnv, ScopeType.SCOPE_TypeExperiment, string.Empty) + "\\" + itemName;
                            ComponentsCollectionAdapterExtensions.Instance.RoadDataSupply.Activate(newRoadMDFFile);
                            result = true;
                        }
                        catch (System.Exception ex)
                        {
                            this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.Source, ex.Message), DialogResultCode.OK);
                        }
                        break;
                    }

                case ExperimentContentType.SCEnterTrafficEnv:
                    {
                        try
                        {
                            // Traffic items are activated by their bare name, with no storage path
                            // added, unlike road files.
                            ComponentsCollectionAdapterExtensions.Instance.TrafficDataSupply.Activate(itemName);
                            result = true;
                        }
                        catch (System.Exception ex)
                        {
                            this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.Source, ex.Message), DialogResultCode.OK);
                        }
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Get Product Version
        /// </summary>
        /// <returns>string</returns>
        public String GetProductVersion()
        {
            // Returns an empty string when the factory, its instance or the version is missing,
            // through the null-conditional chain.
            return FactoryManager.Instance.GetFactory<IApplicationWrapperHolder>()?.Instance?.Version ?? string.Empty;
        }

        /// <summary>
        /// Add node under referenced layout configuration
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="name"></param>
        /// <param name="parentName"></param>
        /// <returns></returns>
        public bool AddNodeUnderReferencedLC(MdldProjectItemType itemType, string name, string parentName)
        {
            // Same as AddNode with the same argument order. It adds nothing specific to the
            // referenced configuration.
            return this.AddNode(itemType, name, parentName);
        }

        /// <summary>
        /// Add sub link to folder
        /// </summary>
        /// <param name="fileTypes"></param>
        /// <param name="dragSource"></param>
        /// <param name="dropTarget"></param>
        /// <returns></returns>
        public bool AddSubLinkToFolder(FileTypes fileTypes, IDSNavigatorItem dragSource, IDSNavigatorItem dropTarget)
        {
            // Plot configuration files cannot be dropped into a folder, and this method returns
            // false for them at once.
            if (FileTypes.PlotConfig != fileTypes)
            {
                try
                {
                    if (FileTypes.LayoutFile == fileTypes)
                    {
                        // The target node path is the drop target's parent name and its own name
                        // joined with "/", and the file path is the pool folder plus "\" plus the
                        // dragged item's name. For example, parent "LC1", target "Layouts" and
                        // source "A.lay" give node "LC1/Layouts" and file "<layouts dir>\A.lay".
                        if (this.AddSubLink(dropTarget.Parent.Name + "/" + dropTarget.Name, Resources.IDS_DIR_EXP_LAOYUTS + "\\" + dragSource.Name))
                        {
                            return true;
                        }
                    }
                    else if (FileTypes.MeasFile == fileTypes)
                    {
                        if (this.AddSubLink(dropTarget.Parent.Name + "/" + dropTarget.Name, Resources.IDS_DIR_EXP_MEASUREMENTS + "\\" + dragSource.Name))
                        {
                            return true;
                        }
                    }
                    else if (fileTypes == FileTypes.StartTrigFile)
                    {
                        // Trigger files sit two folder levels deep: the trigger pool, then the
                        // start or stop subfolder.
                        if (this.AddSubLink(dropTarget.Parent.Name + "/" + dropTarget.Name, Resources.IDS_DIR_POOL_TRIGGER + "\\" + Resources.IDS_DIR_POOL_START_TRIGGER + "\\" + dragSource.Name))
                        {
                            return true;
                        }
                    }
                    else if (fileTypes == FileTypes.StopTrigFile)
                    {
                        if (this.AddSubLink(dropTarget.Parent.Name + "/" + dropTarget.Name, Resources.IDS_DIR_POOL_TRIGGER + "\\" + Resources.IDS_DIR_POOL_STOP_TRIGGER + "\\" + dragSource.Name))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A missing parent on the drop target, or a failure inside AddSubLink, ends up
                    // here or as a false result. Portfolio and other file types return false.
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(ex.GetType().FullName, ex.Source, ex.Message), DialogResultCode.OK);
                }
            }
            return false;
        }

        /// <summary>
        /// Check if file is missing in ActiveLayoutConfiguration's corresponding pool folder
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public bool IsFileInPoolMissing(string fileName, FileTypes fileType)
        {
            // Maps the file type to the content type that lists its pool entries. Types that are
            // not listed use Unknown, and the query runs with that value.
            ExperimentContentType contentType = ExperimentContentType.Unknown;

            switch (fileType)
            {
                case FileTypes.MeasFile: contentType = ExperimentContentType.SCEnterMeasurementSetup;
                    break;
                case FileTypes.LayoutFile: contentType = ExperimentContentType.SCEnterMeasurementSetupLayout;
                    break;
                case FileTypes.PlotConfig: contentType = ExperimentContentType.SCEnterParameterization;
                    break;
                case FileTypes.StartTrigFile: contentType = ExperimentContentType.SCEnterTriggerStart;
                    break;
                case FileTypes.StopTrigFile: contentType = ExperimentContentType.SCEnterTriggerStop;
                    break;
                default: contentType = ExperimentContentType.Unknown;
                    break;
            }

            // The relative path is built the same way HandleImportFile builds it when registering
            // an import, so a registered file compares equal to this path.
            string relativePath = this.serializationHelper.GenerateRelativeFilePath(fileType, fileName, null);
            IStrings allAvailableObjects = this.GetAvailableObjects(ScopeType.SCOPE_TypeExperiment, contentType, Convert.ToInt32(true));

            foreach (object item in allAvailableObjects)
            {
                // The comparison ignores case by lowering both sides. For example, "Meas\Run1.MAT"
                // matches "meas\run1.mat", so the file counts as present.
                if (((string)item).ToLower() == relativePath.ToLower())
                {
                    return false;
                }
            }

            // Also true when the list is empty, for example when the project data supply is
            // unavailable.
            return true;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Only drops the references. Nothing else is released here.
            this.messageWrapper = null;
            this.serializationHelper = null;
        }

        /// <summary>
        /// Import file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="typeFilter"></param>
        /// <param name="triggerSerializer"></param>
        /// <returns></returns>
        public ProjectDataSupportResult ImportFile(string filePath, DataFileType typeFilter, ITriggerSerializer triggerSerializer)
        {
            // Stays WrongFileType when the file does not exist or the filter is not one of the
            // accepted types.
            ProjectDataSupportResult importState = ProjectDataSupportResult.ProjectDataWrongFileType;

            FileInfo sourceFile = new FileInfo(filePath);

            // Only the AllFiles, None and Dscfx_pd filters allow an import.
            if (sourceFile.Exists && (typeFilter.Equals(DataFileType.AllFiles) || typeFilter.Equals(DataFileType.None) || typeFilter.Equals(DataFileType.Dscfx_pd)))
            {
                ExperimentContentType contentType = ExperimentContentType.Unknown;

                // MigrationNeeded sets contentType through ref to the content type that reported a
                // need for migration. ConvertAndImportFile then migrates with that type.
                if (!this.MigrationNeeded(sourceFile, ref contentType))
                {
                    importState = this.HandleImportFile(sourceFile, triggerSerializer);
                }
                else
                {
                    importState = this.ConvertAndImportFile(sourceFile, contentType, triggerSerializer);
                }
            }

            return importState;
        }

        /// <summary>
        /// Handle import file.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="triggerSerializer"></param>
        /// <returns></returns>
        private ProjectDataSupportResult HandleImportFile(FileInfo sourceFile, ITriggerSerializer triggerSerializer)
        {
            // Returned unchanged when the extension is not recognised, a check fails, or
            // registration fails after the copy.
            ProjectDataSupportResult importState = ProjectDataSupportResult.ProjectDataWrongFileType;

            if (sourceFile.Exists)
            {
                string absoluteFilePath = string.Empty;
                string relativeFilePath = string.Empty;
                string fileTypeText = string.Empty;
                ExperimentContentType contentType = ExperimentContentType.Unknown;
                ItemFlags flags = ItemFlags.NO_FLAGS;
                bool openFileTypes = false;
                bool skipMessage = false;

                // The switch matches the exact string, so the match depends on case. "A.LAY"
                // matches no case, sets nothing, and yields WrongFileType.
                switch (sourceFile.Extension)
                {
                    // layout
                    case ".lay":
                        {
                            absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.LayoutFile, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                            relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.LayoutFile, sourceFile.Name, null);
                            fileTypeText = Resources.IDS_USER_TYPE_LAYOUT;
                            contentType = ExperimentContentType.SCEnterMeasurementSetupLayout;
                            openFileTypes = true;
                            break;
                        }
                    // portfolio
                    case ".cdc":
                        {
                            // Portfolio files are registered with overwrite-on-creation and
                            // produce no success message, because they are often imported silently
                            // as the companion of a layout.
                            absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.PortfolioFile, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                            relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.PortfolioFile, sourceFile.Name, null);
                            fileTypeText = Resources.IDS_USER_TYPE_LAYOUT;
                            contentType = ExperimentContentType.SCEnterPortfolio;
                            flags = ItemFlags.OVERWRITE_ON_CREATION;
                            openFileTypes = true;
                            skipMessage = true;
                            break;
                        }
                    // measurement
                    case ".mat":
                        {
                            MATFileSerializer matFileSerializer = new MATFileSerializer();
                            // A .mat file that fails the consistency check leaves openFileTypes
                            // false, so nothing is copied and the result is WrongFileType.
                            if (!matFileSerializer.CheckConsistency(sourceFile.FullName))
                            {
                                break;
                            }
                            absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.MeasFile, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                            relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.MeasFile, sourceFile.Name, null);
                            fileTypeText = Resources.IDS_USER_TYPE_MEASUREMENT;
                            contentType = ExperimentContentType.SCEnterMeasurementSetup;
                            openFileTypes = true;
                            break;
                        }
                    // plotter configuration file
                    case ".xml":
                        {
                            // check if the plotter configuration xml schema is valid
                            serializationHelper.CheckXMLWithXSD(sourceFile.FullName, "LayoutConfiguration.xsd");

                            // WasXSDCheckOk reflects only the most recent check, so each
                            // CheckXMLWithXSD call must come right before the read of its result.
                            // The trigger check below overwrites this one.
                            if (serializationHelper.WasXSDCheckOk)
                            {
                                absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.PlotConfig, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                                relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.PlotConfig, sourceFile.Name, null);
                                fileTypeText = Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION;
                                contentType = ExperimentContentType.SCEnterParameterization;
                                openFileTypes = true;
                            }
                            else
                            {
                                // check if the trigger xml schema is valid
                                this.serializationHelper.CheckXMLWithXSD(sourceFile.FullName, "Trigger.xsd");
                                if (this.serializationHelper.WasXSDCheckOk)
                                {
                                    // Any trigger type other than StartTrigger is filed as a stop
                                    // trigger.
                                    TriggerType triggerType = triggerSerializer.DeserializeTriggerType(sourceFile.FullName);

                                    if (triggerType == TriggerType.StartTrigger)
                                    {
                                        absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.StartTrigFile, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                                        relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.StartTrigFile, sourceFile.Name, null);
                                        fileTypeText = Resources.IDS_USER_TYPE_START_TRIGGER;
                                        contentType = ExperimentContentType.SCEnterTriggerStart;
                                        openFileTypes = true;
                                    }
                                    else
                                    {
                                        absoluteFilePath = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.StopTrigFile, sourceFile.Name, null, ScopeType.SCOPE_TypeExperiment);
                                        relativeFilePath = this.serializationHelper.GenerateRelativeFilePath(FileTypes.StopTrigFile, sourceFile.Name, null);
                                        fileTypeText = Resources.IDS_USER_TYPE_STOP_TRIGGER;
                                        contentType = ExperimentContentType.SCEnterTriggerStop;
                                        openFileTypes = true;
                                    }
                                }
                            }
                            break;
                        }
                }

                // Copies the file first and registers it second. A copy that is refused or fails
                // gives ProjectDataSupportFailed. A registration failure shows an import-failed
                // message and leaves the result at WrongFileType.
                if (openFileTypes)
                {
                    if (this.HandleFileActions(absoluteFilePath, sourceFile, fileTypeText))
                    {
                        if (this.AddFile(relativeFilePath, ScopeType.SCOPE_TypeExperiment, contentType, (int)flags))
                        {
                            importState = ProjectDataSupportResult.ProjectDataSupportOk;
                            if (!skipMessage)
                            {
                                this.messageWrapper.Submit(new IDS_IMPORT_SUCCESSFUL(fileTypeText, sourceFile.Name), DialogResultCode.OK);
                            }
                        }
                        else
                        {
                            this.messageWrapper.Submit(new IDS_IMPORT_FAILED(fileTypeText, sourceFile.Name), DialogResultCode.OK);
                        }
                    }
                    else
                    {
                        importState = ProjectDataSupportResult.ProjectDataSupportFailed;
                    }
                }

                // After a successful layout import, a portfolio file with the same base name
                // beside the source is imported too, and its result replaces the layout's result.
                if (ExperimentContentType.SCEnterMeasurementSetupLayout.Equals(contentType) && ProjectDataSupportResult.ProjectDataSupportOk.Equals(importState))
                {
                    // For example, "C:\In\A.lay" leads to a check for "C:\In\A.cdc".
                    FileInfo portfolioFile = new FileInfo(Path.ChangeExtension(sourceFile.FullName, ".cdc"));
                    if (portfolioFile.Exists)
                    {
                        // The portfolio either goes through migration or is imported directly, so
                        // a declined or failed portfolio import makes the whole call report
                        // failure.
                        if (this.migrationManager.IsMigrationNeccessaryForFile(ExperimentContentType.SCEnterPortfolio, portfolioFile.FullName))
                        {
                            importState = this.ConvertAndImportFile(portfolioFile, ExperimentContentType.SCEnterPortfolio, triggerSerializer);
                        }
                        else
                        {
                            importState = this.HandleImportFile(portfolioFile, triggerSerializer);
                        }
                    }
                }
            }

            return importState;
        }

        /// <summary>
        /// Handle file actions.
        /// </summary>
        /// <param name="absoluteFilePath"></param>
        /// <param name="sourceFile"></param>
        /// <param name="fileTypeText"></param>
        /// <returns></returns>
        private bool HandleFileActions(string absoluteFilePath, FileInfo sourceFile, string fileTypeText)
        {
            // Returns true when the file already is the destination or was copied. Returns false
            // when the copy was declined, failed, or the source vanished.
            bool copyResult = false;
            bool copyFile = false;
            FileInfo destinationFile = new FileInfo(absoluteFilePath);
            // The destination folder is created before any overwrite decision, so it can exist
            // even when nothing is copied.
            if (!destinationFile.Directory.Exists)
            {
                destinationFile.Directory.Create();
            }
            if (sourceFile.Exists)
            {
                // A source that already is the destination (compared without case) counts as done
                // and is not copied onto itself.
                if (sourceFile.FullName.ToLower() == destinationFile.FullName.ToLower())
                {
                    copyResult = true;
                }
                else
                {
                    if (File.Exists(absoluteFilePath))
                    {
                        // OverwriteNone matches no case, so an existing file is left alone and the
                        // method returns false.
                        switch (OverwriteOnImport)
                        {
                            case ImportState.OverwriteAll:
                                copyFile = true;
                                break;
                            case ImportState.PerFile:
                                // A null dialog result, or any answer other than the three handled
                                // below, leaves copyFile false, so the existing file is kept.
                                var resultPerFileImport = this.messageWrapper.Submit(new MAIN_IMPORT_OVERWRITE(sourceFile.Name), DialogResultCode.OK);
                                if (resultPerFileImport != null)
                                {
                                    switch ((DialogResultCode)resultPerFileImport)
                                    {
                                        //Yes_to_all selected
                                        case DialogResultCode.Yes_To_All:
                                            copyFile = true;
                                            // Later conflicts in this session overwrite without
                                            // asking, until EndSupport resets the setting.
                                            OverwriteOnImport = ImportState.OverwriteAll;
                                            break;
                                        //No_to_all selected
                                        case DialogResultCode.No_To_All:
                                            // Later conflicts in this session are skipped without
                                            // asking.
                                            OverwriteOnImport = ImportState.OverwriteNone;
                                            break;
                                        case DialogResultCode.Yes:
                                            copyFile = true;
                                            // "Yes" overwrites this file only; the next existing
                                            // file in the session is asked again.
                                            break;
                                    }
                                }
                            break;
                        }

                    }
                    else
                    {
                        copyFile = true;
                    }
                }

                if (copyFile)
                {
                    try
                    {
                        // Overwrite is allowed here because the decision to replace an existing
                        // file has already been made above.
                        File.Copy(sourceFile.FullName, destinationFile.FullName, true);
                        copyResult = true;
                    }
                    catch (System.Exception)
                    {
                        copyResult = false;
                        // The source name and the target folder are reported, and the false result
                        // makes HandleImportFile return ProjectDataSupportFailed.
                        this.messageWrapper.Submit(new IDS_FILE_COPY_FAILED(sourceFile.Name, destinationFile.DirectoryName), DialogResultCode.OK);
                    }
                }
            }
            return copyResult;
        }

        /// <summary>
        /// End support.
        /// </summary>
        public void EndSupport()
        {
            // Clears both remembered answers, so the next import session asks again for
            // overwriting and migration.
            this.convertOnImport = ImportState.PerFile;
            this.OverwriteOnImport = ImportState.PerFile;
        }

        /// <summary>
        /// Start support.
        /// </summary>
        public void StartSupport()
        {
        }

        /// <summary>
        /// Get component name by content type
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        private string GetComponentNameByContentType(ExperimentContentType contentType)
        {
            // Content types that are not listed produce an empty component name, which is then
            // passed to the project service unchanged.
            string result = String.Empty;
            switch (contentType)
            {
                case ExperimentContentType.SCEnterMeasurementSetup:
                case ExperimentContentType.SCEnterMeasurementSetupLayout:
                case ExperimentContentType.SCEnterParameterization:
                case ExperimentContentType.SCEnterTriggerStart:
                case ExperimentContentType.SCEnterTriggerStop:
                    result = "PlotManager";
                    break;
                case ExperimentContentType.SCEnterTrafficEnv:
                case ExperimentContentType.SCEnterTrafficObjects:
                    result = "trafficeditor";
                    break;
                case ExperimentContentType.SCEnterManeuverEnv:
                    result = "maneuvereditor";
                    break;
                case ExperimentContentType.SCEnterParameterSet:
                    result = "mdldparameterization";
                    break;
                case ExperimentContentType.SCEnterRoadEnv:
                    result = "roadgenerator";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Get relative path for selected Layout Configuration
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private string GetRelativeExperimentPath(ExperimentContentType contentType, string nodeName)
        {
            // Every path is rooted at the active layout configuration. When none is active, the
            // empty string is returned for every content type.
            String result = this.GetActiveContent(ExperimentContentType.SCEnterParameterization);

            if (!String.IsNullOrEmpty(result))
            {
                // Only the file name of the active configuration is kept. For example,
                // "D:\Exp\LC1.xml" becomes "LC1.xml", and a measurement node "m1" becomes
                // "LC1.xml\<measurements dir>\m1".
                result = Path.GetFileName(result);
                switch (contentType)
                {
                    // Parameterization refers to the configuration node itself, so only its file
                    // name is returned. Unlisted content types also return just that name.
                    case ExperimentContentType.SCEnterParameterization:
                        break;
                    case ExperimentContentType.SCEnterMeasurementSetupLayout:
                        result += "\\";
                        result += Resources.IDS_DIR_EXP_LAOYUTS;
                        result += "\\";
                        result += nodeName;
                        break;
                    case ExperimentContentType.SCEnterMeasurementSetup:
                        result += "\\";
                        result += Resources.IDS_DIR_EXP_MEASUREMENTS;
                        result += "\\";
                        result += nodeName;
                        break;
                    case ExperimentContentType.SCEnterTriggerStart:
                        result += "\\";
                        result += Resources.IDS_DIR_EXP_START_TRIGGER;
                        result += "\\";
                        result += nodeName;
                        break;
                    case ExperimentContentType.SCEnterTriggerStop:
                        result += "\\";
                        result += Resources.IDS_DIR_EXP_STOP_TRIGGER;
                        result += "\\";
                        result += nodeName;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Check if migration is needed.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        private bool MigrationNeeded(FileInfo sourceFile, ref ExperimentContentType contentType)
        {
            // The initial single-element array is replaced by every case below. Unknown extensions
            // return false at once, also matched with case.
            ExperimentContentType[] filesToCheck = { contentType };

            switch (sourceFile.Extension)
            {
                case ".lay":
                    filesToCheck = new ExperimentContentType[] { ExperimentContentType.SCEnterMeasurementSetupLayout };
                    break;
                case ".cdc":
                    filesToCheck = new ExperimentContentType[] { ExperimentContentType.SCEnterPortfolio };
                    break;
                case ".mat":
                    filesToCheck = new ExperimentContentType[] { ExperimentContentType.SCEnterMeasurementSetup };
                    break;
                case ".xml":
                    // A .xml file may be a layout configuration or a trigger (start and stop
                    // rules share one format); the configuration check runs first. These are the
                    // content types the migrators register.
                    filesToCheck = new ExperimentContentType[] { ExperimentContentType.LayoutConfiguration, ExperimentContentType.Trigger };
                    break;
                default: return false;
            }
            // The types are asked in order, and the first one that reports a need for migration is
            // returned through contentType.
            foreach (var item in filesToCheck)
            {
                if (this.migrationManager.IsMigrationNeccessaryForFile(item, sourceFile.FullName))
                {
                    contentType = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert and import file.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="contentType"></param>
        /// <param name="triggerSerializer"></param>
        /// <returns></returns>
        private ProjectDataSupportResult ConvertAndImportFile(FileInfo sourceFile, ExperimentContentType contentType, ITriggerSerializer triggerSerializer)
        {

            bool convertFile = false;

            // With OverwriteNone, after an earlier "No to all", no case matches, and the file is
            // rejected as failed without a prompt.
            switch (this.convertOnImport)
            {
                case ImportState.OverwriteAll:
                    convertFile = true;
                    break;
                case ImportState.PerFile:
                    // The prompt is submitted with DialogResultCode.Yes instead of the OK used for
                    // the other messages in this class.
                    object resultPerFileConvert = this.messageWrapper.Submit(new MIGRATION_MIGRATE_ON_IMPORT_QUESTION(sourceFile.Name), DialogResultCode.Yes);
                    if (resultPerFileConvert != null)
                    {
                        // "No", and any answer not handled here, leaves convertFile false, so the
                        // method returns ProjectDataSupportFailed without migrating.
                        switch ((DialogResultCode)resultPerFileConvert)
                        {
                            //Yes_to_all selected
                            case DialogResultCode.Yes_To_All:
                                convertFile = true;
                                this.convertOnImport = ImportState.OverwriteAll;
                                break;
                            //No_to_all selected
                            case DialogResultCode.No_To_All:
                                this.convertOnImport = ImportState.OverwriteNone;
                                break;
                            case DialogResultCode.Yes:
                                convertFile = true;
                                // "Yes" converts this file only; the next file that needs
                                // migration is asked again.
                                break;
                        }
                    }
                    else
                    {
                        // A null answer is treated like "Yes to all", so this file and every later
                        // one in the session are migrated without asking.
                        convertFile = true;
                        this.convertOnImport = ImportState.OverwriteAll;
                    }
                    break;
            }

            if (convertFile)
            {
                ProjectDataSupportResult importState = ProjectDataSupportResult.ProjectDataSupportFailed;

                // Migration works on a copy in a private temp subfolder, so the user's original
                // file is never changed.
                string tempDirectory = Path.Combine(ServiceProviderAdapter.EnvironmentAccessor.TempPath, "PlotManager");

                if (!Directory.Exists(tempDirectory))
                {
                    Directory.CreateDirectory(tempDirectory);
                }

                string convertedFilePath = Path.Combine(tempDirectory, sourceFile.Name);
                File.Copy(sourceFile.FullName, convertedFilePath, true);
                // Normal attributes clear flags such as read-only that come along with the copy,
                // so the migrator can rewrite the copy in place.
                File.SetAttributes(convertedFilePath, FileAttributes.Normal);
                FileInfo convertedFile = new FileInfo(convertedFilePath);

                this.messageWrapper.Submit(new MIGRATION_STARTING_MIGRATION(sourceFile.Name), DialogResultCode.OK);
                // The copy is migrated in place. On success it is imported under its own name,
                // which equals the original name, so the project destination is the same as for a
                // direct import.
                if (this.migrationManager.MigrateToCurrentVersion(contentType, convertedFilePath))
                {
                    this.messageWrapper.Submit(new MIGRATION_FILE_MIGRATION_SUCCEEDED(sourceFile.Name), DialogResultCode.OK);
                    importState = this.HandleImportFile(convertedFile, triggerSerializer);
                }
                else
                {
                    this.messageWrapper.Submit(new MIGRATION_FILE_MIGRATION_FAILED(sourceFile.Name), DialogResultCode.OK);
                }
                // The temp copy is deleted whatever the outcome, because a successful import has
                // already copied it into the project. A failed delete is only reported and does
                // not change the result.
                try
                {
                    File.Delete(convertedFilePath);
                }
                catch
                {
                    this.messageWrapper.Submit(new MIGRATION_TEMP_FILE_DELETE_FAILED(convertedFile.Name), DialogResultCode.OK);
                }
                return importState;
            }
            // Reached when the user declined or the session answer is "no to all". The file is not
            // imported.
            return ProjectDataSupportResult.ProjectDataSupportFailed;
        }
    }
}
