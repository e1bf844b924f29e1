/*
 * Wraps one plot layout document of the XDesk layouter together with the plotter instruments
 * placed on it. A Layout starts with only its file path resolved. Initialize(type, author,
 * comment) then creates a fresh document filled with time plotters. Alternatively, Open loads the
 * file, and a loaded document can be handed to Initialize(ILayoutDocument), which wraps the stored
 * instruments. While open, the class listens to the document's size, visibility, control, dirty
 * and close events, keeps the instruments grouped and maximized, and mirrors the dirty state into
 * the project manager adapter. Closing runs through the document's Closing event, which can veto
 * it, and the Closed event then resets all state and raises LayoutClosed.
 */
#pragma warning disable 1591  // Missing XML comment for publicly visible type or member

namespace torneTec.ModelDesk.PlotManager.Layouts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using torneTec.Common;
    using torneTec.Common.Configuration;
    using torneTec.Common.FrameComponent;
    using torneTec.Common.MessageHandler;
    using torneTec.ModelDesk.BaseLibraries.FrameSupport;
    using torneTec.ModelDesk.PlotManager.Instruments;
    using torneTec.ModelDesk.PlotManager.Messages;
    using torneTec.ModelDesk.PlotManager.Utils;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using torneTec.Visualization.Instruments.Plotter;
    using torneTec.Visualization.Instruments.XYPlotter;
    using torneTec.Visualization.Layouter;

    public partial class Layout : ILayout
    {
        private IMeasurementManager measurementManager;
        private ISerializationHelper serializationHelper;
        private IMessageWrapperExt messageWrapper;
        private IDataAcquisition dataAcquisition;
        /// <summary>
        /// Null until a document is created or handed in, and set back to null by the Closed
        /// handler; IsLayoutDirty, UniqueID and GetInstrumentManager fall back to false, zero and
        /// null while it is null.
        /// </summary>
        private LayoutDocument layoutDocument;
        private IXDeskLayouter xdeskLayouter;
        /// <summary>
        /// Wrappers in slot order: CalculateInstrumentPosition picks an instrument's rectangle from
        /// its index in this list, and ChangeInstrumentType puts a replacement at the same index,
        /// so the order is meaningful.
        /// </summary>
        private IList<IInstrument> instruments;
        /// <summary>
        /// Drives how many instruments CreateInstruments makes and how CalculateInstrumentPosition
        /// splits the container; reset to Invalid when the document closes.
        /// </summary>
        private LayoutType layoutType;
        private string layoutFilePath;
        private string author;
        private string comment;
        /// <summary>
        /// Set true once a document is attached and false only by Uninitialize, which the Closed
        /// handler calls; Close reads it afterwards to tell whether the close went through.
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// Kept as a field because the closing event args carry no options; Close stores it and
        /// DocumentClosingEventSink reads it during the same close.
        /// </summary>
        private CloseOptions activeCloseOptions;
        /// <summary>
        /// Used by ContainsSignal so that signals are matched with this comparer rather than by
        /// reference.
        /// </summary>
        private SignalEqualityComparer signalComparer;

        public event InstrumentTypeChangedDelegate InstrumentTypeChanged;
        public event LayoutHandler LayoutClosed;

        /// <summary>
        /// Only stores the dependencies and resolves the path; no document or instrument exists
        /// until Initialize or Open runs.
        /// </summary>
        public Layout(
                string fileName, IXDeskLayouter xdeskLayouter, IMeasurementManager measurementManager, 
                IDataAcquisition dataAcquisition, ISerializationHelper serializationHelper,
                IMDLDProjectManagerAdapter projectManagerAdapter, IMessageWrapperExt messageWrapper)
        {
            this.instruments = new System.Collections.ObjectModel.Collection<IInstrument>();
            layoutFilePath = string.Empty;
            author = string.Empty;
            comment = string.Empty;
            this.signalComparer = new SignalEqualityComparer();
            this.xdeskLayouter = xdeskLayouter;
            this.serializationHelper = serializationHelper;
            this.measurementManager = measurementManager;
            this.dataAcquisition = dataAcquisition;
            this.projectManagerAdapter = projectManagerAdapter;
            this.messageWrapper = messageWrapper;
            // The bare file name is turned into an absolute layout path in the standard experiment
            // scope; FullPath, Name and FileName are all derived from this one value.
            layoutFilePath = this.serializationHelper.GenerateAbsoluteFilePath(
                    FileTypes.Layout, fileName, null, ScopeType.StandardExperiment);
        }

        public bool IsLayoutDirty
        {
            get { return layoutDocument != null && layoutDocument.Dirty; }
        }

        public bool GridVisible
        {
            get
            {
                // The seed true makes an empty layout report true; otherwise every instrument must
                // show its grid, e.g. two instruments with true and false give false.
                return instruments.Aggregate(true, (current, instrument) => current & instrument.GridVisible);
            }

            set
            {
                if (this.instruments != null)
                {
                    foreach (IInstrument instrument in this.instruments)
                    {
                        instrument.GridVisible = value;
                    }
                }
            }
        }

        public string FullPath
        {
            get { return layoutFilePath; }
        }

        public string Name
        {
            // A path ending in "Test.lay" gives "Test" here and "Test.lay" from FileName.
            get { return System.IO.Path.GetFileNameWithoutExtension(layoutFilePath); }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(layoutFilePath); }
        }

        public LayoutType LayoutType
        {
            get { return layoutType; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public InstrumentManager InstrumentManager
        {
            // Can be null while no document is attached or when its container is not an
            // InstrumentManager.
            get { return this.GetInstrumentManager(); }
        }

        public System.Collections.Generic.ICollection<ISignal> ConnectedSignals
        {
            get
            {
                // A new collection is filled on each call, so callers get a snapshot; a signal
                // connected to two instruments appears twice.
                System.Collections.Generic.ICollection<ISignal> connectedSignals = new System.Collections.ObjectModel.Collection<ISignal>();

                if (instruments != null)
                {
                    foreach (var instrument in instruments)
                    {
                        foreach (var signal in instrument.ConnectedSignals)
                        {
                            connectedSignals.Add(signal);
                        }
                    }
                }

                return connectedSignals;
            }
        }

        public IList<IInstrument> Instruments
        {
            get { return this.instruments; }
        }

        public int UniqueID
        {
            get
            {
                // Zero stands for "no document attached".
                if (this.layoutDocument == null)
                {
                    return 0;
                }

                return this.layoutDocument.UniqueID;
            }
        }

        /// <summary>
        /// Creating the document deletes any file already at FullPath. The layout type must be
        /// stored before CreateInstruments, because the instrument count and their positions are
        /// derived from it.
        /// </summary>
        public bool Initialize(LayoutType type, string author, string comment)
        {
            if (this.CreateNewXDeskLayouterDocument())
            {
                this.layoutType = type;
                this.author = author;
                this.comment = comment;
                // isOpen was already set true when the document was created; here it takes the
                // result of creating the instruments.
                this.isOpen = this.CreateInstruments();
            }

            return this.isOpen;
        }

        /// <summary>
        /// Accepts the document only when this layout is not open yet and the document's name
        /// equals FullPath; in any other case nothing changes and false is returned without a
        /// message.
        /// </summary>
        public bool Initialize(ILayoutDocument layoutDocument)
        {
            bool success = false;

            if (layoutDocument != null && !isOpen && this.FullPath == layoutDocument.Name)
            {
                this.layoutDocument = (LayoutDocument)layoutDocument;
                // The title is brought in line with the file name and saved at once, e.g. a
                // document titled "A" loaded from "B.lay" is retitled "B".
                if (this.Name != this.layoutDocument.Title)
                {
                    this.layoutDocument.Title = this.Name;
                    this.layoutDocument.Dirty = true;
                    this.layoutDocument.SaveChanges();
                }

                // Subscribing happens before the group check, so the DirtyStateChanged and control
                // handlers also see the regrouping and save below.
                this.SubscribeToEvents();

                IInstrumentList instList = this.InstrumentManager.ToplevelInstruments;
                // A valid layout holds exactly one toplevel item, either the group of all
                // instruments or one single instrument; any other count leaves success false.
                if (instList.Count == 1)
                { 
                    //// we have either a group or a single instrument at upper level of InstrumentManager

                    if (instList.GetItem(0) is GroupInstrumentCore)
                    {
                        instList = instList.GetItem(0).Childs;
                    }
                    else
                    {
                        // A single ungrouped instrument is wrapped into a group and saved right
                        // away, so the file takes the grouped shape that MaximizeInstruments and
                        // GroupInstruments rely on.
                        this.GroupInstruments(true);
                        this.layoutDocument.SaveChanges();
                        instList = this.InstrumentManager.ToplevelInstruments.GetItem(0).Childs;
                    }

                    bool instrumentsLoadedSuccessfully = true;
                    // Wrappers are added in the order of the group's children. The first child
                    // that is neither a time plotter nor an XY plotter, or whose wrapper fails to
                    // initialize, stops the loop; wrappers added before it stay in the list.
                    foreach (IInstrumentCore instrument in instList)
                    {
                        if (instrument is TimePlotterInstrument)
                        {
                            var timePlotter = new TimePlotter();

                            if (timePlotter.Initialize(instrument, this.measurementManager))
                            {
                                instruments.Add(timePlotter);
                            }
                            else
                            {
                                instrumentsLoadedSuccessfully = false;
                                break;
                            }
                        }
                        else if (instrument is XYPlotterInstrument)
                        {
                            var xyPlotter = new XYPlotter();

                            if (xyPlotter.Initialize(instrument, this.measurementManager))
                            {
                                instruments.Add(xyPlotter);
                            }
                            else
                            {
                                instrumentsLoadedSuccessfully = false;
                                break;
                            }
                        }
                        else
                        {
                            instrumentsLoadedSuccessfully = false;
                            break;
                        }
                    }

                    success = instrumentsLoadedSuccessfully;
                }

                if (!success)
                {
                    // Covers both a wrong toplevel count and a child that could not be wrapped.
                    this.messageWrapper.Submit(new IDS_OPEN_LAYOUT_FAILED_INVALID(System.IO.Path.GetFileName(layoutDocument.Name)), DialogResultCode.Ok);
                }

                // The layout is marked open even when loading failed, so the document can still be
                // closed through Close.
                this.isOpen = true;

                // Fits the group to the container right after loading.
                this.MaximizeInstruments();
            }

            return success;
        }

        public void StartMeasurement()
        {
            // Forwards the start to every wrapper in list order.
            foreach (IInstrument instrument in this.instruments)
            {
                instrument.MeasurementStart();
            }
        }

        public void StopMeasurement()
        {
            foreach (IInstrument instrument in this.instruments)
            {
                instrument.MeasurementCompleted();
            }
        }

        /// <summary>
        /// Only asks the layouter to load the file; wrapping its instruments is left to
        /// Initialize(ILayoutDocument). A missing file or an exception is reported through the
        /// message wrapper and gives false.
        /// </summary>
        public bool Open()
        {
            bool success = false;

            try
            {
                if (System.IO.File.Exists(this.FullPath))
                {
                    this.xdeskLayouter.DocumentManager.LoadDocument(this.FullPath);
                    success = true;
                }
                else
                {
                    this.messageWrapper.Submit(new IDS_FILE_NOT_FOUND(this.Name), DialogResultCode.Ok);
                }
            }
            catch (Exception e)
            {
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message), DialogResultCode.Ok);
            }

            return success;
        }

        public bool Save()
        {
            bool success = false;

            if (this.layoutDocument != null)
            {
                // The read-only check uses the path built from Name with the ".lay" extension; a
                // read-only file makes Save return false without any message.
                FileInfo fi = new System.IO.FileInfo(
                    this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.Layout, this.Name, ".lay", ScopeType.StandardExperiment));
                if (fi.IsReadOnly)
                {
                    return success;
                }

                try
                {
                    // Without a document Save does nothing and returns false; a failing save is
                    // reported and also returns false.
                    this.layoutDocument.Save();
                    success = true;
                }
                catch (Exception e)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message), DialogResultCode.Ok);
                }
            }

            return success;
        }

        public bool SaveAs(string newLayoutFilename)
        {
            bool success = false;

            if (this.layoutDocument != null)
            {
                try
                {
                    // The target is resolved like the constructor does it, while the source path
                    // below is built from the document title, which Initialize keeps equal to
                    // Name.
                    string newLayoutFilePathAbsolute = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.Layout, newLayoutFilename, null, ScopeType.StandardExperiment);
                    string newLayoutFilenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newLayoutFilename);

                    string oldLayoutFilePathAbsolute = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.Layout, this.layoutDocument.Title, ".lay", ScopeType.StandardExperiment);
                    // The backup copy sits in the temp folder under the old file name, so the old
                    // name can be restored after the rename.
                    string newLayoutFileAbsoluteInTempPath = ServiceProviderAdapter.EnvironmentAccessor.TempPath + Path.GetFileName(oldLayoutFilePathAbsolute);

                    // The result reflects only this first save; the second save, the close and the
                    // moves below do not change it, though an exception in them is reported.
                    success = this.Save();
                    if (success)
                    {
                        /* To be able to get the file back in the ExperimentContext after the save as operation */
                        System.IO.File.Copy(oldLayoutFilePathAbsolute, newLayoutFileAbsoluteInTempPath, true);

                        /* To prevent the close dialog to ask for save changes */
                        this.layoutDocument.Title = newLayoutFilenameWithoutExtension;
                        // Marked dirty so the following Save writes the new title; once saved, the
                        // close below no longer asks to save.
                        this.layoutDocument.Dirty = true;

                        // The closed document's file at the old path is moved to the new name, and
                        // the temp copy is moved back to the old path. Afterwards both names
                        // exist: the old one with the content before the rename, the new one with
                        // the retitled document.
                        if (this.Save() && this.Close(CloseOptions.NoUserMessageQuestion))
                        {
                            System.IO.File.Move(oldLayoutFilePathAbsolute, newLayoutFilePathAbsolute);

                            /* To get the file back in the ExperimentContext after the save as operation */
                            System.IO.File.Move(newLayoutFileAbsoluteInTempPath, oldLayoutFilePathAbsolute);
                        }
                    }
                }
                catch (Exception e)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message), DialogResultCode.Ok);
                }
            }

            return success;
        }

        public bool CreateCopy(string newLayoutFilename, bool overwriteExisting)
        {
            bool success = false;

            if (this.layoutDocument != null)
            {
                try
                {
                    string newLayoutFilePathAbsolute = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.Layout, newLayoutFilename, null, ScopeType.StandardExperiment);
                    string newLayoutFilenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newLayoutFilename);

                    // An existing target blocks the copy only if overwriting is not allowed and
                    // the adapter does not report the file as missing from the pool; in all other
                    // cases the copy replaces it.
                    if (System.IO.File.Exists(newLayoutFilePathAbsolute) && overwriteExisting == false && this.projectManagerAdapter.IsFileInPoolMissing(newLayoutFilename, FileTypes.Layout) == false)
                    {
                        return false;
                    }

                    // Unlike SaveAs, the layout stays open under its old name; only a file copy is
                    // made and registered.
                    string oldLayoutFilePathAbsolute = this.serializationHelper.GenerateAbsoluteFilePath(FileTypes.Layout, this.layoutDocument.Title, ".lay", ScopeType.StandardExperiment);

                    success = this.Save();
                    if (success)
                    {
                        System.IO.File.Copy(oldLayoutFilePathAbsolute, newLayoutFilePathAbsolute, true);

                        // The adapter is given a relative path built from the new name without its
                        // extension plus ".lay".
                        string newLayoutFilePathRelative = this.serializationHelper.GenerateRelativeFilePath(FileTypes.Layout, newLayoutFilenameWithoutExtension, ".lay");

                        // Registers the copy with the project manager as plot manager content of
                        // the standard experiment.
                        this.projectManagerAdapter.AddFile(newLayoutFilePathRelative, ScopeType.StandardExperiment, ExperimentContentType.PlotManager, 0);
                    }
                }
                catch (Exception e)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message), DialogResultCode.Ok);
                }
            }

            return success;
        }

        public bool Close(CloseOptions options)
        {
            bool success = false;

            try
            {
                // Stored first because DocumentClosingEventSink reads it while
                // layoutDocument.Close runs.
                this.activeCloseOptions = options;
                if (this.isOpen)
                {
                    // The close runs through DocumentClosingEventSink, which may cancel it, and
                    // then DocumentClosedEventSink, which clears isOpen.
                    this.layoutDocument.Close(false);
                }
                // A close that was cancelled (the save question, a running acquisition) leaves the
                // layout open; a layout that is not open has nothing to close.
                success = !this.isOpen;
            }
            catch (Exception e)
            {
                this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message), DialogResultCode.Ok);
            }

            return success;
        }

        public bool ActivateDocument()
        {
            bool success = false;

            // Activating a layout that is not open is a no-op returning false.
            if (this.isOpen == true)
            {
                try
                {
                    this.layoutDocument.Activate();
                    success = true;
                }
                catch (Exception e)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message), DialogResultCode.Ok);
                }
            }

            return success;
        }

        /// <summary>
        /// Toggles the type: a time plotter becomes an XY plotter and every other wrapper becomes a
        /// time plotter. The call is refused with null while data is being acquired, and also when
        /// the argument is neither a core nor a wrapper, or no wrapper matches it.
        /// </summary>
        public IInstrument ChangeInstrumentType(object instrument)
        {
            if (this.dataAcquisition?.DataAcquisitionState == DataAcquisitionState.Acquiring)
            {
                return null;
            }

            IInstrumentCore oldInstrumentCore = null;

            if (instrument is IInstrumentCore core)
            {
                oldInstrumentCore = core;
            }
            else if (instrument is IInstrument instrumentWrapper)
            {
                // A wrapper is mapped back to its core by UniqueID, searching toplevel cores and
                // one level inside groups.
                oldInstrumentCore = this.GetInstrumentCore(instrumentWrapper);
            }
            else
            {
                return null;
            }

            // For a group core this yields the wrapper of the first child that has one.
            IInstrument oldInstrument = this.GetInstrumentWrapper(oldInstrumentCore);
            if (oldInstrument != null)
            {
                InstrumentTypes newInstrumentSpecifier;
                newInstrumentSpecifier = oldInstrument is TimePlotter ? InstrumentTypes.XYPlotter : InstrumentTypes.TimePlotter;

                // The group is dissolved first so the new instrument is created at toplevel; the
                // regrouping below then takes in all instruments, including the new one.
                this.GroupInstruments(false);

                IInstrumentCore newInstrumentCore;
                IInstrument newInstrument = this.CreateInstrument(newInstrumentSpecifier, out newInstrumentCore);
                // Settings are copied from the old core before the old instrument is deleted.
                newInstrument.CopyFrom(oldInstrumentCore);
                oldInstrument.Delete();
                // The new wrapper takes the old wrapper's index, so it keeps the slot that
                // CalculateInstrumentPosition assigns to that index.
                int index = this.Instruments.IndexOf(oldInstrument);
                this.Instruments.RemoveAt(index);
                this.Instruments.Insert(index, newInstrument);
                this.GroupInstruments(true);
                newInstrumentCore.Select(false);

                if (this.InstrumentTypeChanged != null)
                {
                    // Listeners get both the old and the new wrapper.
                    this.InstrumentTypeChanged(this, oldInstrument, newInstrument);
                }

                return newInstrument;
            }

            return null;
        }

        public bool ContainsSignal(ISignal signal)
        {
            // Builds the ConnectedSignals snapshot on each call and compares with signalComparer.
            return this.ConnectedSignals.Contains(signal, signalComparer);
        }

        /// <summary>
        /// Uninitializes an instance of this class.
        /// </summary>
        public void Uninitialize()
        {
            this.isOpen = false;
            this.UnsubscribeFromEvents();
            if (this.layoutDocument != null)
            {
                this.layoutDocument.Closed -= new DocumentEventHandler(this.DocumentClosedEventSink);
            }
        }

        /// <summary>
        /// Creates a new LayoutDocument in XDeskLayouter. In an error case, the member layoutDocument remains null.
        /// </summary>
        /// <returns>Flag if the new XDeskLayouter document has been created successfully.</returns>
        private bool CreateNewXDeskLayouterDocument()
        {
            bool success = false;

            if (this.xdeskLayouter != null)
            {
                try
                {
                    // Any existing file at FullPath is deleted before the document is created.
                    if (System.IO.File.Exists(this.FullPath))
                    {
                        System.IO.File.Delete(this.FullPath);
                    }

                    this.xdeskLayouter.DocumentManager.CreateNewDocument(this.Name);

                    ILayoutDocument layoutDocument = this.xdeskLayouter.DocumentManager.ActiveDocument;

                    // The new document is accepted only if the active document carries this
                    // layout's name, so an unrelated active document is not taken over.
                    if (layoutDocument != null && layoutDocument.Title == this.Name)
                    {
                        this.layoutDocument = (LayoutDocument)layoutDocument;
                        this.SubscribeToEvents();
                        success = true;
                        // On success the layout is open from this point; on failure layoutDocument
                        // remains null.
                        this.isOpen = true;
                    }
                }
                catch (Exception e)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.Source, e.Message), DialogResultCode.Ok);
                }
            }
            else
            {
                // The member is null on this branch, so the message is built with a null argument.
                this.messageWrapper.Submit(new IDS_INTERNAL_MEMBER_UNINITIALIZED(this.xdeskLayouter?.ToString()), DialogResultCode.Ok);
            }

            return success;
        }

        private InstrumentManager GetInstrumentManager()
        {
            InstrumentManager instrumentManager = null;

            if (this.layoutDocument != null)
            {
                // Null when the container is not an InstrumentManager.
                instrumentManager = this.layoutDocument.InstrumentContainer as InstrumentManager;
            }

            return instrumentManager;
        }

        private void SubscribeToEvents()
        {
            if (this.layoutDocument != null)
            {
                this.layoutDocument.SizeChanged += new EventHandler(this.SizeChangedEventSink);
                // Closed is attached here but removed only in Uninitialize.
                this.layoutDocument.Closed += new DocumentEventHandler(this.DocumentClosedEventSink);
                this.layoutDocument.ControlAdded += new ControlEventHandler(this.ControlsChangedEventSink);
                this.layoutDocument.ControlRemoved += new ControlEventHandler(this.ControlsChangedEventSink);
                this.layoutDocument.Closing += new DocumentClosingEventHandler(this.DocumentClosingEventSink);

                this.layoutDocument.VisibleChanged += this.LayoutDocumentOnVisibleChanged;

                // The dirty event is reached by casting the container to InstrumentManager.
                if (this.layoutDocument.InstrumentContainer != null)
                {
                    ((InstrumentManager)this.layoutDocument.InstrumentContainer).DirtyStateChanged +=
                                                new ContainerDirtyStateEventHandler(this.DirtyStateChanged);
                }
            }
        }

        private void UnsubscribeFromEvents()
        {
            if (this.layoutDocument != null)
            {
                this.layoutDocument.SizeChanged -= new EventHandler(this.SizeChangedEventSink);
                this.layoutDocument.ControlAdded -= new ControlEventHandler(this.ControlsChangedEventSink);
                this.layoutDocument.ControlRemoved -= new ControlEventHandler(this.ControlsChangedEventSink);
                this.layoutDocument.Closing -= new DocumentClosingEventHandler(this.DocumentClosingEventSink);

                this.layoutDocument.VisibleChanged -= this.LayoutDocumentOnVisibleChanged;

                if (this.layoutDocument.InstrumentContainer != null)
                {
                    ((InstrumentManager)this.layoutDocument.InstrumentContainer).DirtyStateChanged -=
                                                new ContainerDirtyStateEventHandler(this.DirtyStateChanged);
                }
            }
        }

        private void LayoutDocumentOnVisibleChanged(object sender, EventArgs e)
        {
            // Re-fits the instruments whenever the document becomes visible, since its size may
            // have changed while hidden.
            if (this.layoutDocument.Visible)
            {
                this.MaximizeInstruments();
            }
        }

        /// <summary>
        /// gets the instrument wrapper for the specified IInstrumentCore
        /// </summary>
        /// <param name="instrumentCore">IInstrumentCore</param>
        /// <returns>instrument wrapper</returns>
        private IInstrument GetInstrumentWrapper(IInstrumentCore instrumentCore)
        {
            if (instrumentCore == null)
            {
                return null;
            }
            else if (instrumentCore is IGroupInstrumentCore)
            {
                foreach (IInstrumentCore groupInstCore in instrumentCore.Childs)
                {
                    foreach (IInstrument instrument in this.Instruments)
                    {
                        if (instrument.UniqueID == groupInstCore.UniqueID)
                        {
                            return instrument;
                        }
                    }
                }
            }

            return this.Instruments.FirstOrDefault(instrument => instrument.UniqueID == instrumentCore.UniqueID);
        }
        
        /// <summary>
        /// Searches only toplevel cores and the direct children of toplevel groups; deeper nesting
        /// is not searched.
        /// </summary>
        private IInstrumentCore GetInstrumentCore(IInstrument instrumentWrapper)
        {
            if (instrumentWrapper == null)
            {
                return null;
            }

            foreach (IInstrumentCore core in this.InstrumentManager.ToplevelInstruments)
            {
                if (core is IGroupInstrumentCore)
                {
                    foreach (IInstrumentCore groupInstCore in core.Childs)
                    {
                        if (groupInstCore.UniqueID == instrumentWrapper.UniqueID)
                        {
                            return groupInstCore;
                        }
                    }
                }
                else if(core.UniqueID == instrumentWrapper.UniqueID)
                {
                    return core;
                }
            }

            return null;
        }

        private IInstrument InstrumentUnderMouse
        {
            get
            {
                // The cursor position is converted into client coordinates of the container window
                // before hit testing.
                Control imCtrl = this.InstrumentManager.ContainerWindow as Control;

                if (imCtrl != null)
                {
                    var mousePos = imCtrl.PointToClient(Cursor.Position);

                    // The first instrument whose hit test returns a known region wins, in toplevel
                    // order, with children of a group checked in their order.
                    foreach (IInstrumentCore instrCore in this.InstrumentManager.ToplevelInstruments)
                    {
                        if (instrCore is IGroupInstrumentCore)
                        {
                            foreach (IInstrumentCore instrCore2 in instrCore.Childs)
                            {
                                if (instrCore2.QueryHitPointEx(mousePos) != InstrRegionType.Unknown)
                                {
                                    return this.GetInstrumentWrapper(instrCore2);
                                }
                            }
                        }
                        else if (instrCore.QueryHitPointEx(mousePos) != InstrRegionType.Unknown)
                        {
                            return this.GetInstrumentWrapper(instrCore);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Runs after the close went through. It clears the dirty flag, reports the close, detaches
        /// the handlers, and drops the document, instruments and type; LayoutClosed is raised last,
        /// so listeners see the reset state.
        /// </summary>
        private void DocumentClosedEventSink(ILayoutDocument document)
        {
            this.projectManagerAdapter.SetItemDirtyFlag(false, ExperimentContentType.PlotManager, this.FileName);
            this.messageWrapper.Submit(new IDS_CLOSE_LAYOUT(FileName), DialogResultCode.Ok);
            this.Uninitialize();
            this.layoutDocument = null;
            this.instruments.Clear();
            
            this.layoutType = LayoutType.Invalid;

            if (this.LayoutClosed != null)
            {
                this.LayoutClosed(this);
            }
        }

        private void SizeChangedEventSink(object sender, EventArgs e)
        {
            this.MaximizeInstruments();
        }

        /// <summary>
        /// Decides whether the document may close and prepares the instruments for it; setting
        /// e.Cancel to true keeps the document and the layout open.
        /// </summary>
        private void DocumentClosingEventSink(ILayoutDocumentClosingEventArgs e)
        {
            if (this.layoutDocument != null && e != null)
            {
                try
                {
                    bool isCloseOk = true;

                    // The layouter's own save prompt is switched off because this handler asks the
                    // save question itself.
                    e.PromptDialog = false;
                    
                    // The document stays open while the acquisition runs, unless the layouter has been disposed.
                    if (this.dataAcquisition.DataAcquisitionState == DataAcquisitionState.AcquisitionAndDownload && !this.layoutDocument.IsLayoutDisposed)
                    {
                        e.Cancel = true; // don't close document if measurement is running
                        this.messageWrapper.Submit(new IDS_CLOSE_LAYOUT_FAILED_DUE_TO_SIMULATION(this.FileName), DialogResultCode.Ok);
                        return;
                    }

                    // ask user for saving before closing
                    if (this.IsLayoutDirty == true)
                    {
                        MessageOptions messageOptions = MessageOptions.Default;

                        // CloseOptions is tested as a flag set, so NoUserMessageQuestion works
                        // combined with other options.
                        if ((this.activeCloseOptions & CloseOptions.NoUserMessageQuestion) == CloseOptions.NoUserMessageQuestion)
                        {
                            messageOptions = MessageOptions.NoQuestion;
                        }

                        // Cancel keeps the document open, Yes saves before closing, and any other
                        // answer closes without saving.
                        DialogResultCode userAnswer = this.messageWrapper.Submit(new IDS_SAVE_LAYOUT_QUESTION(this.FileName), messageOptions, DialogResultCode.Ok);
                        switch (userAnswer)
                        {
                            case DialogResultCode.Cancel:
                                isCloseOk = false;
                                break;

                            case DialogResultCode.Yes:
                                this.Save();
                                break;
                        }
                    }

                    // If the layouter has been disposed, the document closes even after the user
                    // answered Cancel.
                    if (isCloseOk || this.layoutDocument.IsLayoutDisposed) // always close if layouter has been closed while ModelDesk measurement
                    {
                        // unsubscribe from events early to prevent reactions from the earliest when deleting the instruments
                        this.UnsubscribeFromEvents();
                        // Instruments are taken out of the group before each is deleted.
                        this.GroupInstruments(false);
                        foreach (IInstrument instrument in this.instruments)
                        {
                            instrument.Delete();
                        }

                        e.Cancel = false; // go on closing document
                        // Saving has already happened through Save when the user agreed, so the
                        // layouter is told not to save again.
                        e.SaveChanges = false; // avoid XDeskLayouter saving the same thing up to three times!
                    }
                    else
                    {
                        // don't close document if the user has answered with cancel on the dialog!
                        e.Cancel = true;
                    }
                }
                catch (Exception closeEx)
                {
                    this.messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(closeEx.GetType().FullName, closeEx.Source, closeEx.Message), DialogResultCode.Ok);
                }
            }
            else
            {
                // Missing document or event arguments while the layout counts as open breaks the
                // class's own state rules, hence the assertion.
                if (this.isOpen == true)
                {
                    System.Diagnostics.Debug.Assert(false); // forbidden!
                }
            }
        }
        
        /// <summary>
        /// Gives 1, 2 or 4 by layout type; Invalid and any other type give 0, so CreateInstruments
        /// makes no instruments for them.
        /// </summary>
        private int NumberOfInstrumentsAccordingToLayoutType
        {
            get
            {
                switch (this.layoutType)
                {
                    case LayoutType.OneInstrument:
                        return 1;
                    case LayoutType.TwoInstrumentsHorizontal:
                    case LayoutType.TwoInstrumentsVertical:
                        return 2;
                    case LayoutType.FourInstruments:
                        return 4;
                }  
                return 0;
            }
        }

        /// <summary>
        /// Splits the container by layout type and by the instrument's index in the list. For an
        /// 800x600 container: OneInstrument fills 800x600; TwoInstrumentsVertical puts index 0 at
        /// (0,0) and index 1 at (0,300), each 800x300; TwoInstrumentsHorizontal gives two 400x600
        /// halves; FourInstruments puts index 2 at (0,300), each cell 400x300. Integer division
        /// drops an odd pixel, e.g. width 801 gives halves of 400. A null instrument or container
        /// yields an empty rectangle.
        /// </summary>
        private System.Drawing.Rectangle CalculateInstrumentPosition(IInstrument instrument, IContainerWindowPosition2 containerWindowPosition)
        {
            System.Drawing.Rectangle position = new System.Drawing.Rectangle();
            if (instrument == null || containerWindowPosition == null)
            {
                return position;
            }

            switch (this.layoutType)
            {
                case LayoutType.OneInstrument:

                    position.Size = new System.Drawing.Size(containerWindowPosition.Position.Width, containerWindowPosition.Position.Height);

                    break;

                case LayoutType.TwoInstrumentsVertical:

                    int heightInstrument = containerWindowPosition.Position.Size.Height / 2;

                    // Any index other than 0, including -1 for an instrument not in the list,
                    // lands in the second slot.
                    position.Location = this.instruments.IndexOf(instrument) == 0 ? new System.Drawing.Point(0, 0) : new System.Drawing.Point(0, heightInstrument);
                    position.Size = new System.Drawing.Size(containerWindowPosition.Position.Size.Width, heightInstrument);

                    break;

                case LayoutType.TwoInstrumentsHorizontal:

                    int widthInstrument = containerWindowPosition.Position.Size.Width / 2;

                    position.Location = this.instruments.IndexOf(instrument) == 0 ? new System.Drawing.Point(0, 0) : new System.Drawing.Point(widthInstrument, 0);
                    position.Size = new System.Drawing.Size(widthInstrument, containerWindowPosition.Position.Size.Height);

                    break;

                case LayoutType.Invalid:
                // Invalid is laid out like four instruments; indices above 2, and -1, take the
                // bottom-right cell.
                case LayoutType.FourInstruments:

                    widthInstrument = containerWindowPosition.Position.Size.Width / 2;
                    heightInstrument = containerWindowPosition.Position.Size.Height / 2;

                    if (this.instruments.IndexOf(instrument) == 0)
                    {
                        position.Location = new System.Drawing.Point(0, 0);
                    }
                    else if (this.instruments.IndexOf(instrument) == 1)
                    {
                        position.Location = new System.Drawing.Point(widthInstrument, 0);
                    }
                    else if (this.instruments.IndexOf(instrument) == 2)
                    {
                        position.Location = new System.Drawing.Point(0, heightInstrument);
                    }
                    else
                    {
                        position.Location = new System.Drawing.Point(widthInstrument, heightInstrument);
                    }

                    position.Size = new System.Drawing.Size(widthInstrument, heightInstrument);

                    break;

                default:
                    break;
            }

            return position;
        }

        private bool CreateInstruments()
        {
            // create new instruments according to instruments count
            bool instrumentsCreated = true;

            // Container positions are read from the window once; the loop below places each new
            // instrument inside it.
            IContainerWindowPosition2 iContainerWindowPosition = this.InstrumentManager.ContainerWindow as IContainerWindowPosition2;

            // The count is re-read on every pass but stays fixed during the loop, since layoutType
            // is set beforehand.
            for (int i = 0; i < this.NumberOfInstrumentsAccordingToLayoutType; i++)
            {
                IInstrumentCore instrument = null;
                torneTec.ModelDesk.PlotManagerInterfaces.IInstrument newWrapperInstrument = this.CreateInstrument(InstrumentTypes.TimePlotter, out instrument);
                // Instruments that cannot be created are skipped; the result flag stays true
                // regardless of how many were made.
                if (newWrapperInstrument != null && instrument != null) // when using a library dir that does not contain the libraries we can not create instruments
                {
                    // The wrapper must be in the list before its position is calculated, because
                    // the slot is chosen from its index.
                    this.instruments.Add(newWrapperInstrument); // be sure that instruments are added from top to bottom              

                    var position = this.CalculateInstrumentPosition(newWrapperInstrument, iContainerWindowPosition);
                    ((IPosition)instrument).Position = position;
                }
            }

            // With no instruments created there is no toplevel item, so grouping returns without
            // doing anything.
            this.GroupInstruments(true);

            return instrumentsCreated;
        }

        /// <summary>
        /// instantiates an instrument and attaches it to the instrument manager
        /// </summary>
        /// <param name="type">instrument type</param>
        /// <param name="instrument">output IInstrumentCore</param>
        /// <returns>instrument wrapper</returns>
        private IInstrument CreateInstrument(InstrumentTypes type, out IInstrumentCore instrument)
        {
            LibraryElement libElement = InstrumentsHelper.GetLibraryElement(type == InstrumentTypes.TimePlotter ? "TimePlotterInstrument" : "XYPlotterInstrument");

            if (libElement != null)
            {
                instrument = libElement.CreateInstrument(this.InstrumentManager, null) as IInstrumentCore;

                if (instrument != null)
                {
                    IInstrument instrumentWrapper = null;

                    switch (type)
                    {
                        case InstrumentTypes.TimePlotter:
                        default:
                            instrumentWrapper = new TimePlotter();
                            break;
                        case InstrumentTypes.XYPlotter:
                            instrumentWrapper = new XYPlotter();
                            break;
                    }

                    if (instrumentWrapper.Initialize(instrument, this.measurementManager))
                    {
                        // The wrapper is configured only after it has been initialized with its
                        // core and the measurement manager.
                        instrumentWrapper.ConfigureInstrument();
                        return instrumentWrapper;
                    }
                }
            }

            instrument = null;

            return null;
        }

        /// <summary>
        /// Maximizes the positions of the underlying instruments to the client area of the instrument manager.
        /// </summary>
        private void MaximizeInstruments()
        {
            var instMan = this.GetInstrumentManager();

            if (instMan != null)
            {
                // Dirty setting is off while resizing so that fitting to the window does not mark
                // the layout as changed; it is turned back on afterwards.
                instMan.AllowDirtySetting = false;

                IContainerWindowPosition2 pos = instMan.ContainerWindow as IContainerWindowPosition2;

                if (pos != null)
                {
                    pos.SetPositionAndContent(pos.Position, pos.Position.Size);
                    var item = instMan.ToplevelInstruments.GetItem(0); // the first toplevel instrument is the group of all instruments
                    if (item != null)
                    {
                        item.Position = pos.Position;
                    }
                }

                instMan.AllowDirtySetting = true;
            }
        }

        private void ControlsChangedEventSink(object sender, ControlEventArgs e)
        {
            // Skipped once the layouter is disposed; otherwise the document's dirty state is
            // copied to the project manager under this file name.
            if (!this.layoutDocument.IsLayoutDisposed)
            {
                this.projectManagerAdapter.SetItemDirtyFlag(this.layoutDocument.Dirty, ExperimentContentType.PlotManager, this.FileName);
            }
        }

        private void DirtyStateChanged(object sender, IContainerDirtyStateEventArgs e)
        {
            // Same mirroring as for added or removed controls, triggered by the instrument
            // container's dirty state.
            if (!this.layoutDocument.IsLayoutDisposed)
            {
                this.projectManagerAdapter.SetItemDirtyFlag(this.layoutDocument.Dirty, ExperimentContentType.PlotManager, this.FileName);
            }
        }

        /// <summary>
        /// Groups all instruments into one group or ungroups them.
        /// </summary>
        /// <param name="group">Flag whether to group [true] or ungroup [false].</param>
        private void GroupInstruments(bool group)
        {
            // No manager or no instruments means there is nothing to group or ungroup.
            if (this.InstrumentManager == null || this.InstrumentManager.ToplevelInstruments.Count == 0)
            {
                return;
            }

            IGroupInstrumentCore existingGroup = this.InstrumentManager.ToplevelInstruments.GetItem(0) as IGroupInstrumentCore;

            // grouping is not necessary if
            // - it's about to ungroup and no group exists or 
            // - it's about to group and there is a group already!
            if (existingGroup != null)
            {
                if (!group)
                {
                    existingGroup.Ungroup();
                }
            }
            else
            {
                if (group)
                {
                    // The toplevel list is copied into an array before grouping.
                    IInstrumentCore[] instruments = this.InstrumentManager.ToplevelInstruments.Cast<IInstrumentCore>().ToArray();

                    InstrumentCore newGroup = this.InstrumentManager.GroupInstruments(instruments) as InstrumentCore;
                    if (newGroup != null)
                    {
                        newGroup.SelectionBorderStyle = torneTec.Common.Automation.Enums.SelectionBorderStyle.DoubleLine;
                    }

                    // The first of the grouped cores is given Select(false) after grouping.
                    instruments[0].Select(false);
                }
            }
        }
    }
}
