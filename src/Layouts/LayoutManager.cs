/*
 * Keeps the plot layouts of the active layout configuration in step with the project. For each
 * layout it holds an ILayout object in a list, a file entry in the pool and a sublink under the
 * active configuration. Creation, referencing, Save As and removal update these together and mark
 * the configuration dirty when the set of references changes. Most public operations start by
 * looking the name up with FindLayout, which matches either the file name or the full path.
 * Results are reported through messageWrapper, and listeners learn of changes through the
 * LayoutAdded and LayoutRemoved events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Instruments;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Properties;
using torneTec.ModelDesk.PlotManagerInterfaces;
using IFactoryManager = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.IFactoryManager;
using MessageBoxFactoryManager = torneTec.ModelDesk.DialogsInterfaces.MessageBoxFactoryManager;

namespace torneTec.ModelDesk.PlotManager.Layouts
{
    public partial class LayoutManager : ILayoutManager, System.IDisposable
    {
        #region Fields
        /// <summary>
        /// The xdesk layouter object hold by Visualization. The xdesk layouter is used for 
        /// handling multiple layout documents 
        /// </summary>
        private Visualization.Layouter.IXDeskLayouter xdeskLayouter;
        private ISerializationHelper serializationHelper;
        private IRestrictedFileDialogProvider restrictedFileDialogProvider;
        private IMessageWrapperExt messageWrapper;
        private IMeasurementManager measurementManager;
        /// <summary>
        /// The layouts referenced by the active configuration, in the order they were added.
        /// Lookups, signal collection and measurement start and stop walk this list. Dispose sets
        /// it to null.
        /// </summary>
        private List<ILayout> layoutList = new List<ILayout>();
        private ILayoutConfigurationManager layoutConfigurationManager;
        private IDataAcquisitionManager dataAcquisitionManager;
        #endregion
        #region Constructor
        /// <summary>
        /// The layouter comes from ServiceProviderAdapter and is not a parameter. The other
        /// collaborators are stored exactly as given, with no null checks.
        /// </summary>
        public LayoutManager(IMDLDProjectManagerAdapter mdldProjectManagerAdapter, ISerializationHelper serializationHelper,
            IRestrictedFileDialogProvider restrictedFileDialogProvider, IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager,
            IDataAcquisitionManager dataAcquisitionManager, ILayoutConfigurationManager layoutConfigurationManager)
        {
            xdeskLayouter = ServiceProviderAdapter.XDeskLayouter;
            projectManagerAdapter = mdldProjectManagerAdapter;
            this.serializationHelper = serializationHelper;
            this.restrictedFileDialogProvider = restrictedFileDialogProvider;
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.dataAcquisitionManager = dataAcquisitionManager;
            this.layoutConfigurationManager = layoutConfigurationManager;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new list on each get, so changing the result affects nothing here. It asks the
        /// project for local visualization-resource objects and passes each through
        /// FileNameWithExtension with the layout file type. The list therefore names every pool
        /// layout, whether or not the active configuration references it.
        /// </summary>
        public List<string> AvailableLayoutDocuments
        {
            get
            {
                List<string> layoutFileNames = new List<string>();
                var nxFiles = projectManagerAdapter.GetAvailableObjects(ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.Local, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.VisualizationResource, 0);

                foreach (var item in nxFiles)
                {
                    string name = serializationHelper.FileNameWithExtension(item.ToString(), FileTypes.PlotManager_Layout);

                    layoutFileNames.Add(name);
                }
                return layoutFileNames;
            }
        }

        /// <summary>
        /// The getter hands out the live list, not a copy, so callers that change it change what
        /// FindLayout and the other members see. The setter replaces the list for every member.
        /// </summary>
        public List<ILayout> LayoutDocuments
        {
            get
            {
                return layoutList;
            }
            set
            {
                layoutList = value;
            }
        }

        #endregion

        #region: Methods
        /// <summary>
        /// Any existing reference under the same name is removed first, and creation goes ahead
        /// only when that removal returns true. For a name that is not in the list, that result is
        /// just the outcome of removing its sublink in the project. Any exception is reported as an
        /// internal exception and gives false.
        /// </summary>
        private bool CreateAndInitializeLayout(LayoutType layoutType, string fileName, string comment, string author)
        {
            bool result = false;

            try
            {
                //First remove the duplicate layout
                if (RemoveLayoutReference(fileName))
                {
                    try
                    {
                        // The display mode applies only while the layout is being created. The
                        // finally block at the end of the inner try restores it even if an
                        // exception escapes.
                        messageWrapper.MessageDisplayType = MessageDisplayType.InformationControl | MessageDisplayType.TaskDialog;

                        ILayout layout = new Layout(fileName, xdeskLayouter, measurementManager,
                            dataAcquisitionManager, serializationHelper, projectManagerAdapter, messageWrapper);

                        // The chain short-circuits: initialize, save to disk, add to the pool,
                        // then link under the configuration. A failure stops the later steps, and
                        // nothing here reverts the earlier ones, so a saved file can stay on disk
                        // without a pool entry or a sublink. AddSublink's uniqueness check passes
                        // because the new layout is not yet in the list.
                        if (layout.Initialize(layoutType, author, comment) && layout.Save() && AddLayoutToPool(fileName)
                            && AddSublink(fileName))
                        {
                            // The layout joins the list only after every project step has
                            // succeeded. The configuration is then marked dirty, the grid is made
                            // editable, and listeners are told.
                            layoutList.Add(layout);
                            layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                            ServiceProviderAdapter.XGrid.IsReadOnly = false;
                            LayoutAdded?.Invoke(layout);
                            result = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        // The inner catch reports the exception's TargetSite, while the outer one
                        // reports its Source.
                        messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.TargetSite.ToString(), exception.Message));

                        System.Diagnostics.Debug.WriteLine("[Create and init][Layout]" + exception.Message);
                    }
                    finally
                    {
                        messageWrapper.ResetMessageDisplayType();
                    }
                }
            }
            catch (Exception exception)
            {
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.Source, exception.Message));
                System.Diagnostics.Debug.WriteLine("[Create and init][Layout]" + exception.Message);
            }

            return result;
        }
        /// <summary>
        /// Every listed layout is asked to close with the same options. The results are ignored and
        /// the layouts stay in the list.
        /// </summary>
        private void CloseAllLayouts(CloseOptions options)
        {
            foreach (ILayout layout in layoutList)
            {
                layout.Close(options);
            }
        }
        /// <summary>
        /// All three conditions must hold before a sublink is created: the name is not yet in the
        /// list, an adapter is present, and the file is present in the pool. The link goes under
        /// the active configuration's name joined with "/" and the pool-layouts directory resource.
        /// For example, configuration "Cfg1" gives "Cfg1/" followed by that directory name.
        /// </summary>
        private bool AddSublink(string layoutName)
        {
            bool result = false;

            if (LayoutAlreadyReferenced(layoutName) == false) //reference of layout is unique
            {
                if (projectManagerAdapter != null)
                {
                    if (!projectManagerAdapter.IsFileInPoolMissing(layoutName, FileTypes.PlotManager_Layout))
                    {
                        //Generate relative path
                        string relativePath = serializationHelper.GenerateRelativeFilePath(FileTypes.PlotManager_Layout, layoutName);
                        if (projectManagerAdapter.AddSubLink(layoutConfigurationManager.ActiveLayoutConfiguration.Name + "/" + Resources.IDS_DIR_POOL_LAYOUTS, relativePath))
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null name or when there is no adapter. Any exception from the
        /// project call is swallowed and also gives false.
        /// </summary>
        private bool RemoveSublink(string layoutName)
        {
            bool result = false;

            if (layoutName != null && projectManagerAdapter != null)
            {
                try
                {
                    result = projectManagerAdapter.RemoveSubLink(FileTypes.PlotManager_Layout, layoutName, layoutConfigurationManager.ActiveLayoutConfiguration.Name);
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Goes through FindLayout, so a match on either FileName or FullPath counts as referenced.
        /// </summary>
        private bool LayoutAlreadyReferenced(string layoutName)
        {
            return FindLayout(layoutName) != null;
        }

        /// <summary>
        /// Registers the layout under the same local scope and visualization-resource content type
        /// that AvailableLayoutDocuments queries, so the new file appears in that list.
        /// </summary>
        private bool AddLayoutToPool(string fileName)
        {
            var relativePath = serializationHelper.GenerateRelativeFilePath(FileTypes.PlotManager_Layout, fileName);
            return projectManagerAdapter.AddFile(relativePath, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.Local, ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ExperimentContentType.VisualizationResource);
        }

        /// <summary>
        /// The connection file name is the layout name with its extension swapped, so "Main.lay"
        /// becomes "Main.cdc". The project removal is attempted only when that file exists on disk.
        /// Otherwise the result stays false.
        /// </summary>
        private bool RemoveConnectionFile(string layoutFileName)
        {
            bool result = false;
            var connectionFileName = Path.ChangeExtension(layoutFileName, ".cdc");
            var relativeConnectionPath = serializationHelper.GenerateRelativeFilePath(FileTypes.PlotManager_Connection, connectionFileName);

            var connectionFilePath = serializationHelper.GenerateAbsoluteFilePath(FileTypes.PlotManager_Connection, connectionFileName, null);
            if (File.Exists(connectionFilePath))
            {
                result = projectManagerAdapter.RemoveFile(relativeConnectionPath);
            }

            return result;
        }
        #endregion
        #region: Layout management methods

        /// <summary>
        /// Gets the Layout object that belongs to the specified layout document.
        /// </summary>
        /// <returns>
        /// The Layout object that belongs to the specified layout document or null if 
        /// no matching layout cold be found.
        /// </returns>
        private ILayout GetLayout(Visualization.Layouter.ILayoutDocument document)
        {
            //find corresponding Layout instance
            return LayoutDocuments.FirstOrDefault(layout => layout.UniqueID == document.UniqueID);
        }

        /// <summary>
        /// Null when the layouter, its document manager or its active document is missing. It is
        /// also null when the active document's UniqueID matches no listed layout.
        /// </summary>
        public ILayout ActiveLayout
        {
            get 
            {
                if (xdeskLayouter?.DocumentManager?.ActiveDocument == null)
                {
                    return null;
                }
                return GetLayout(xdeskLayouter.DocumentManager.ActiveDocument);  
            }
        }

        /// <summary>
        /// Returns a list with all signals connected to opened layouts.
        /// </summary>
        public List<ISignal> ConnectedSignals
        {
            get
            {
                List<ISignal> signals = new List<ISignal>();
                foreach (ILayout layout in layoutList)
                {
                    // Closed layouts contribute no signals, even though they stay in the list.
                    if (layout.IsOpen)
                    {
                        signals.AddRange(layout.ConnectedSignals);
                    }
                }

                //remove multiple ocurring elements
                return new HashSet<ISignal>(signals).ToList();
            }
        }



        /// <summary>
        /// Cancelling the dialog returns false without any message. The ".lay" extension is always
        /// appended here, so "Engine" becomes "Engine.lay". The other overload appends it only when
        /// it is missing.
        /// </summary>
        public bool AddNewLayout(LayoutType layoutType)
        {
            bool isAdded = false;

            //Create the description Dialog
            DescriptionDialog descriptionDialog = new DescriptionDialog(serializationHelper, projectManagerAdapter,
            messageWrapper, DescriptionDialogUsageType.CreateNew);

            if (descriptionDialog.OpenDialog(FileTypes.Layout) == System.Windows.Forms.DialogResult.OK)
            {
                // The author and description from the dialog are passed on. The other overload
                // passes empty strings.
                string fileName = descriptionDialog.FileName + ".lay";
                string authorName = descriptionDialog.Author;
                string comment = descriptionDialog.Description;

                isAdded = CreateAndInitializeLayout(layoutType, fileName, comment, authorName);

                if (isAdded)
                {
                    messageWrapper.Submit(new IDS_CREATED_NEW_FILE(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                }
                else
                {
                    messageWrapper.Submit(new IDS_CREATED_NEW_FILE_FAILED_WIRT_NAME(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                }
            }
            return isAdded;
        }

        /// <summary>
        /// Returns false without any message when the file already exists and overwriting is not
        /// allowed. The existence check runs before the extension is normalized and passes ".lay"
        /// to the path builder.
        /// </summary>
        public bool AddNewLayout(LayoutType layoutType, string layoutName, bool overwriteExisting)
        {
            var path = serializationHelper.GenerateAbsoluteFilePath(FileTypes.PlotManager_Layout, layoutName, ".lay", ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.Local);
            if (System.IO.File.Exists(path) && !overwriteExisting)
            {
                return false;
            }

            //check if the "name" has the extension, if not add extension
            var fileName = (layoutName.EndsWith(".lay")) ? layoutName : layoutName + ".lay";

            var isAdded = CreateAndInitializeLayout(layoutType, fileName, string.Empty, string.Empty);
            if (isAdded)
            {
                // Both messages report layoutName as the caller passed it, not the normalized
                // fileName.
                messageWrapper.Submit(new IDS_CREATED_NEW_FILE(Resources.IDS_USER_TYPE_LAYOUT, layoutName));

                return isAdded;
            }

            messageWrapper.Submit(new IDS_CREATED_NEW_FILE_FAILED_WIRT_NAME(Resources.IDS_USER_TYPE_LAYOUT, layoutName));

            return isAdded;
        }

        /// <summary>
        /// LayoutAdded is raised both when a layout is created and when a listed layout is opened.
        /// LayoutRemoved is raised only when a listed layout's reference is removed. ActivateLayout
        /// raises neither.
        /// </summary>
        public event LayoutHandler LayoutAdded;
        public event LayoutHandler LayoutRemoved;

        /// <summary>
        /// A cancelled dialog gives a null path and false. A file missing from the pool is reported
        /// and gives false. Otherwise the file is referenced and then opened, and the result
        /// reflects only the referencing step, not whether the open succeeded.
        /// </summary>
        public bool ActivateLayoutFromPool()
        {
            bool result = false;

            if (projectManagerAdapter != null)
            {
                string filePath = restrictedFileDialogProvider.OpenRestrictedFileDialog(FileTypes.PlotManager_Layout);
                if (filePath != null)
                {
                    if (projectManagerAdapter.IsFileInPoolMissing(Path.GetFileName(filePath), FileTypes.PlotManager_Layout) == true)
                    {
                        messageWrapper.Submit(new IDS_FILE_IS_MISSING_IN_POOL());
                        return result;
                    }

                    result = ActivateLayout(Path.GetFileName(filePath));
                    if (result)
                    {
                        OpenLayout(Path.GetFileName(filePath));
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// A name that is already listed returns true at once, with no message and no project
        /// change. Otherwise the file must exist on disk and the sublink must be created. Only then
        /// is a Layout object added, neither opened nor saved here; OpenLayout opens it later.
        /// </summary>
        public bool ActivateLayout(string fileName)
        {
            if (FindLayout(fileName) != null) //the layout is already referenced to an active configuration
            {
                return true;
            }
            else
            {
                if (System.IO.File.Exists(serializationHelper.GenerateAbsoluteFilePath(FileTypes.PlotManager_Layout, fileName)))
                {
                    if (AddSublink(fileName) == true)
                    {
                        //instantiate the layout in PlotManager and save it
                        layoutList.Add(new Layout(fileName, xdeskLayouter, measurementManager,
                            dataAcquisitionManager, serializationHelper, projectManagerAdapter, messageWrapper));
                        messageWrapper.Submit(new IDS_REFERENCE_SUCCESSFUL(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                        layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                        return true;
                    }
                    else
                    {
                        messageWrapper.Submit(new IDS_REFERENCE_FAILED(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                    }
                }
                else
                {
                    messageWrapper.Submit(new IDS_FILE_NOT_FOUND(fileName));
                }

            }
            return false;
        }

        /// <summary>
        /// Removes all layout references from the active layout configuration.
        /// </summary>
        public bool RemoveAllLayoutReferences()
        {
            bool allRemoved = true;

            // Each pass removes the entry at index 0 only when its sublink removal succeeds. An
            // open layout that refuses to close, or a sublink that cannot be removed, stays at
            // index 0, so the loop ends there and the result is false.
            while (layoutList != null && layoutList.Count > 0)
            {
                if (!RemoveLayoutReference(layoutList[0].FileName))
                {
                    allRemoved = false;
                    break;
                }
            }
            return allRemoved;
        }

        /// <summary>
        /// A listed layout is closed first if it is open, discarding unsaved changes. If the close
        /// fails, nothing is removed, no message is sent and the result is false.
        /// </summary>
        public bool RemoveLayoutReference(string fileName)
        {
            bool result = false;

            bool layoutWasClosed = true;
            ILayout layout = FindLayout(fileName);

            if (layout != null) //the layout is referenced to an active configuration
                                //close the layout
            {
                if (layout.IsOpen == true)
                {
                    //Close the layout from layout configuration level
                    //The dependency to the layoutConfigurationManager could be broken by the option to close 
                    //the layout from the main layout documents level. For this purpose it is necessary to recognize
                    //a layout which is independent from the layoutConfigurationManager. This is a seperate task
                    layoutWasClosed = layout.Close(CloseOptions.CloseAndDiscardChanges);
                }
                else
                {
                    layoutWasClosed = true;
                }
            }
            else
            {
                // For a name that is not in the list, only the project sublink is removed. Setting
                // layoutWasClosed to false skips the block below, so this path sends no message
                // and raises no event.
                result = RemoveSublink(fileName);
                layoutWasClosed = false;
            }


            if (layoutWasClosed)   // end removing from active configuration
            {
                if (RemoveSublink(fileName))
                {
                    result = true;
                    // Runs only after the sublink removal has succeeded. The list, the dirty flag
                    // and the listeners therefore change only once the project has dropped the
                    // reference.
                    layoutList.Remove(layout);
                    layoutConfigurationManager.ActiveLayoutConfiguration.IsDirty = true;
                    LayoutRemoved?.Invoke(layout);
                }

                if (result)
                {
                    messageWrapper.Submit(new IDS_REMOVED_REFERENCE_SUCCESSFUL(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                }
                else
                {
                    messageWrapper.Submit(new IDS_REMOVED_REFERENCE_FAILED(Resources.IDS_USER_TYPE_LAYOUT, fileName));
                }
            }
            //else the layout could not be closed -> the references will not removed

            return result;
        }

        /// <summary>
        /// Works only for a layout file that exists locally and is not in the list.
        /// RemoveLayoutReference then takes its unlisted path and removes just the sublink, and the
        /// file is removed from the project only after that succeeds. A listed layout has to be
        /// dereferenced before it can be deleted this way.
        /// </summary>
        public bool RemoveLayoutReferenceFromFileSystem(string fileName)
        {
            //Check if layout exists in project
            if (!File.Exists(serializationHelper.GenerateAbsoluteFilePath(FileTypes.PlotManager_Layout, fileName, string.Empty,
                    ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.ScopeType.Local)))
                return false;

            // Check if Layout is referenced
            if (LayoutAlreadyReferenced(fileName))
                return false;

            // Remove references
            if (RemoveLayoutReference(fileName))
            {
                // Remove from ExperimentFramework
                var relativePath = serializationHelper.GenerateRelativeFilePath(FileTypes.PlotManager_Layout, fileName);
                return projectManagerAdapter.RemoveFile(relativePath);
            }

            return false;
        }



        /// <summary>
        /// The message group is opened here and closed at the end on every path, so any messages
        /// from the open are grouped. The result is false, with no message of its own, when there
        /// is no active configuration or the name is not listed.
        /// </summary>
        public bool OpenLayout(string layoutName)
        {
            bool opened = false;

            messageWrapper.OpenMessageGroup(new IDS_LAYOUT_OPENING(layoutName));
            if (layoutConfigurationManager.ActiveLayoutConfiguration != null)
            {
                //Get the corresponding layout
                ILayout layout = FindLayout(layoutName);

                if (layout != null)
                {
                    // A layout that is already open counts as opened. No event is raised again in
                    // that case.
                    if (layout.IsOpen)
                    {
                        opened = true;
                    }
                    else
                    {
                        opened = layout.Open();

                        if (!opened)
                        {
                            messageWrapper.Submit(new IDS_OPEN_LAYOUT_FAILED_WITH_NAME(Path.GetFileName(layoutName)));
                        }
                        else
                        {
                            // A successful open makes the grid editable and raises the same
                            // LayoutAdded event used on creation.
                            ServiceProviderAdapter.XGrid.IsReadOnly = false;
                            LayoutAdded?.Invoke(layout);
                        }
                    }
                }
            }

            messageWrapper.CloseLastMessageGroup();

            return opened;
        }
        /// <summary>
        /// A name that is not listed counts as closed. A closed layout stays in the list and keeps
        /// its reference. Only a failed close produces a message.
        /// </summary>
        public bool CloseLayout(string fileName, CloseOptions options)
        {
            bool closed = false;
            ILayout layout = FindLayout(fileName);

            if (layout != null)
            {
                closed = layout.Close(options);
            }
            else
            {
                closed = true;
            }

            if (!closed)
            {
                messageWrapper.Submit(new IDS_CLOSE_LAYOUT_FAILED_WITH_NAME(fileName));
            }

            return closed;
        }

        /// <summary>
        /// An unlisted or closed layout returns false without any message.
        /// </summary>
        public bool SaveLayout(string fileName)
        {
            bool saved = false;
            ILayout layout = FindLayout(fileName);

            // only open layouts must be saved
            if (layout != null && layout.IsOpen)
            {
                // save the layout data
                if (layout.Save())
                {
                    // delete in case of old xdesklayouter files
                    RemoveConnectionFile(fileName);
                    // The result of removing the connection file is ignored, so a missing .cdc
                    // file does not affect the save result.
                    messageWrapper.Submit(new IDS_LAYOUT_SAVED(fileName));
                    saved = true;
                }
                else
                {
                    messageWrapper.Submit(new IDS_LAYOUT_SAVED_FAILED_WITH_NAME(fileName));
                }
            }

            return saved;
        }

        /// <summary>
        /// A cancelled dialog gives a null path, and Path.GetFileName(null) returns null. In that
        /// case everything is skipped and false is returned with no message.
        /// </summary>
        public bool SaveLayoutAs(string oldLayoutName)
        {
            bool saved = false;
            bool targetNameFree = false;

            string filePath = restrictedFileDialogProvider.SaveRestrictedFileDialog(FileTypes.PlotManager_Layout);
            string file = Path.GetFileName(filePath);

            if (filePath != null)
            {
                // Save As proceeds only when the chosen name is not already in the pool.
                if (projectManagerAdapter.IsFileInPoolMissing(file, FileTypes.PlotManager_Layout) == false)
                {
                    messageWrapper.Submit(new IDS_LAYOUT_SAVE_AS_FAILED_EXISTING());
                }
                else
                {
                    targetNameFree = true;
                }
                if (targetNameFree)
                {
                    try
                    {
                        messageWrapper.MessageDisplayType = MessageDisplayType.InformationControl |
                          MessageDisplayType.Synchronous;

                        // The steps run in order: write the copy under the new name, add it to the
                        // pool, reference it, open it, and only then drop the old reference. The
                        // old layout therefore stays referenced unless the new one was referenced
                        // successfully. saved reflects only the pool step; activation and opening
                        // do not change it.
                        if (FindLayout(oldLayoutName).SaveAs(file))
                        {

                            saved = AddLayoutToPool(file);
                            if (saved && ActivateLayout(file))
                            {
                                //layout has to be opened; or undo-redo can not be set
                                OpenLayout(file);
                                //when everything was successfull -> remove old layout
                                RemoveLayoutReference(oldLayoutName);
                            }
                        }

                    }
                    catch (Exception exception)
                    {
                        messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.TargetSite.ToString(), exception.Message));
                        System.Diagnostics.Debug.WriteLine(exception.TargetSite + ":" + exception.Message);

                    }
                    finally
                    {
                        messageWrapper.ResetMessageDisplayType();
                    }
                }

            }

            // The failure message is sent only when the name was free. A taken name has already
            // been reported, and a cancelled dialog reports nothing.
            if (saved)
            {
                messageWrapper.Submit(new IDS_LAYOUT_SAVED(file));
            }
            else
            {
                if (targetNameFree)
                {
                    messageWrapper.Submit(new IDS_LAYOUT_SAVED_FAILED_WITH_NAME(file));
                }

            }

            return saved;
        }



        /// <summary>
        /// Returns the first layout in list order whose FileName or FullPath equals the argument,
        /// or null if none does. String == compares ordinally, so the match is case-sensitive.
        /// </summary>
        public ILayout FindLayout(string fileName)
        {
            ILayout layout = null;

            foreach (ILayout l in LayoutDocuments)
            {
                if (l.FileName == fileName)
                {
                    layout = l;
                    break;
                }
                if (l.FullPath == fileName)
                {
                    layout = l;
                    break;
                }
            }

            return layout;
        }

        /// <summary>
        /// An unlisted name gives false. Otherwise the result is whatever the layout's own document
        /// activation returns.
        /// </summary>
        public bool ShowLayoutDocument(string fileName)
        {
            bool result = false;
            ILayout layout = FindLayout(fileName);
            if (layout != null)
            {
                result = layout.ActivateDocument();
            }
            return result;
        }

        /// <summary>
        /// Forwards to every listed layout, whether open or closed. Any filtering is up to each
        /// layout.
        /// </summary>
        public void StartMeasurement()
        {
            if (layoutList != null)
            {
                foreach (ILayout layout in layoutList)
                {
                    layout.StartMeasurement();
                }
            }
        }

        public void StopMeasurement()
        {
            if (layoutList != null)
            {
                foreach (ILayout layout in layoutList)
                {
                    layout.StopMeasurement();
                }
            }
        }

        /// <summary>
        /// Each layout is uninitialized and the list is then emptied. No sublinks or pool entries
        /// are removed, so the project references remain.
        /// </summary>
        public void Uninitialize()
        {
            if (layoutList != null)
            {
                foreach (ILayout layout in layoutList)
                {
                    layout.Uninitialize();
                }
                layoutList.Clear();
            }
        }

        /// <summary>
        /// Called from visualization when the user selects a layout documents in the ui.
        /// In this case the layout document has to be opened and initialized.
        /// </summary>
        public void InitializeLayoutDocument(Visualization.Layouter.ILayoutDocument layoutDocument)
        {
            // The document stays open only when a listed layout matches its name, the active
            // configuration exists and is open, and the layout initializes from the document.
            // Every other case falls through to closing the document below.
            bool closeLayoutDocument = true;
            ILayout layout = FindLayout(layoutDocument.Name);
            if (layout != null && layoutConfigurationManager.ActiveLayoutConfiguration != null)
            {
                if (layoutConfigurationManager.ActiveLayoutConfiguration.IsOpen)
                {
                    if (layout.Initialize(layoutDocument))
                    {
                        messageWrapper.Submit(new IDS_OPEN_LAYOUT(Path.GetFileName(layoutDocument.Name)));
                        closeLayoutDocument = false;

                        if (dataAcquisitionManager != null)
                        {
                            // The layout starts measuring on its own only while acquisition is
                            // idle, so a running measurement is not restarted.
                            if (dataAcquisitionManager.DataAcquisitionState == DataAcquisitionState.Idle)
                            {
                                //only start new measurement if measurement
                                //is in idle state
                                layout.StartMeasurement();
                            }

                        }
                    }
                    else
                    {
                        messageWrapper.Submit(new IDS_OPEN_LAYOUT_FAILED_WITH_NAME(Path.GetFileName(layoutDocument.Name)));
                    }
                }

                else
                {
                    messageWrapper.Submit(new IDS_LAYOUT_OPEN_ISOLATED_ERROR(Path.GetFileName(layoutDocument.Name)));
                }
            }
            // When a listed layout failed, the document is closed without releasing signals.
            // Signals are released only when no layout matched.
            if (closeLayoutDocument && layoutDocument != null)
            {
                if (layout == null)
                {
                    // No layout took the document: the signals that the layouter connected while
                    // loading it are released, as a layout's close releases them.
                    var document = (Visualization.Layouter.LayoutDocument)layoutDocument;
                    ReleaseSignals(((Visualization.Layouter.InstrumentManager)document.InstrumentContainer).ToplevelInstruments);
                }
                layoutDocument.Close(false);
            }
        }

        /// <summary>
        /// Deletes the plotters of a document that no layout wraps, releasing their signals.
        /// </summary>
        private void ReleaseSignals(Visualization.Layouter.IInstrumentList instruments)
        {
            // The loop runs over a snapshot taken with ToList, so it does not enumerate the live
            // collection while plotters are deleted. Group instruments are searched recursively.
            // Time and XY plotter instruments get a temporary wrapper that is initialized against
            // the instrument and then deleted. Instruments of any other type are left untouched.
            foreach (Visualization.Layouter.IInstrumentCore instrument in instruments.Cast<Visualization.Layouter.IInstrumentCore>().ToList())
            {
                PlotterBase plotter = instrument is Visualization.Instruments.Plotter.TimePlotterInstrument ? new TimePlotter()
                    : instrument is Visualization.Instruments.XYPlotter.XYPlotterInstrument ? new XYPlotter() : (PlotterBase)null;
                if (instrument is Visualization.Layouter.IGroupInstrumentCore)
                {
                    ReleaseSignals(instrument.Childs);
                }
                else if (plotter != null && plotter.Initialize(instrument, measurementManager))
                {
                    plotter.Delete();
                }
            }
        }
        #endregion

        /// <summary>
        /// Only drops the references. It does not close the layouts, remove project links or clear
        /// the event handlers.
        /// </summary>
        public void Dispose()
        {
            xdeskLayouter = null;
            projectManagerAdapter = null;
            this.serializationHelper = null;
            this.restrictedFileDialogProvider = null;
            this.messageWrapper = null;
            this.measurementManager = null;
            layoutList = null;
            this.layoutConfigurationManager = null;
            this.dataAcquisitionManager = null;
        }
    }
}
