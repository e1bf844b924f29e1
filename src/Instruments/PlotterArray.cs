/*
 * Wraps a plotter array instrument from the visualization library as an IInstrument, with one
 * Plotter per sub-instrument in a grid of one, two or four cells chosen by the layout type. One
 * constructor creates the array inside a layout's container window; the other wraps an existing
 * array and rebuilds the Plotter list from its children. Settings, measurement notifications and
 * repositioning are handed to ThreadInvoker.Invoke as delegates rather than run directly. Both
 * constructors hook the array's Created event, which rewrites axis labels, and Delete unhooks it
 * before dropping its references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using torneTec.Visualization.Instruments.ArrayInstruments;
using torneTec.Visualization.Layouter;
using torneTec.Visualization.Instruments.Adapter;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.PlotterLib4;

namespace torneTec.ModelDesk.PlotManager.Instruments
{
    public class PlotterArray : IInstrument
    {
        /// <summary>
        /// Splitter identifier passed to ExtentManager.SetSplitterPosition in both setting passes;
        /// it is a plain integer cast to the library's enum.
        /// </summary>
        private const PlotterSplitterTypeConstants HeaderAreaSplitter = (PlotterSplitterTypeConstants)1;

        /// <summary>
        /// The wrapped array instrument. Delete sets it to null, after which the measurement and
        /// settings methods skip their work because each checks it first.
        /// </summary>
        private PlotterArrayInstrument m_plotterArray;
        /// <summary>
        /// One Plotter per sub-instrument, in creation or read order. ConnectedSignals and
        /// GridVisible walk this list, not the array's SubInstruments.
        /// </summary>
        private List<Plotter> m_plotterList = new List<Plotter>();
        /// <summary>
        /// Measurement manager shared with every Plotter; MeasurementStart and MeasurementCompleted
        /// also notify it directly.
        /// </summary>
        private IMeasurementManager m_MeasurementManager;

        /// <summary>
        /// If parent or measurementManager is null, nothing is created, but the settings calls at
        /// the end still run and do nothing because their Impl methods find null fields.
        /// </summary>
        public PlotterArray(ILayout parent, IMeasurementManager measurementManager)
        {
            if (parent != null && measurementManager != null)
            {
                this.m_MeasurementManager = measurementManager;
                if (parent.InstrumentManager != null)
                {
                    LibraryElement plotterArrayInstrumentElement =
                        InstrumentsHelper.GetLibraryElement("PlotterArrayInstrument");
                    if (plotterArrayInstrumentElement == null)
                    {
                        // A missing library element or a failed creation ends construction with an
                        // exception, before any plotter or event handler is set up.
                        throw new Exception("Library element not found.");
                    }
                    // The new array is placed at the origin with the container window's width and
                    // height, so it starts out covering that whole window.
                    IContainerWindowPosition2 containerWindow = parent.InstrumentManager.ContainerWindow
                        as IContainerWindowPosition2;
                    int width, height;
                    width = containerWindow.Position.Width;
                    height = containerWindow.Position.Height;
                    m_plotterArray = plotterArrayInstrumentElement.CreateInstrument(
                        parent.InstrumentManager, new Rectangle(0, 0, width, height), null)
                        as PlotterArrayInstrument;
                    if (m_plotterArray == null)
                    {
                        throw new Exception("Plotter could not be created.");
                    }
                    m_plotterList = new List<Plotter>();
                    // Each case adds exactly Rows x Columns sub-instruments. For example, 2 rows
                    // by 2 columns gives four AddNew calls and four Plotters. A layout type not
                    // listed here adds none and leaves Rows and Columns unset by this code.
                    switch (parent.LayoutType)
                    {
                        case LayoutType.LayoutAssistent_Alternative:
                            {
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterArray.Rows = 1;
                                m_plotterArray.Columns = 1;
                                break;
                            }
                        case LayoutType.LayoutAssistent_1_Zeile_2_Spalten:
                            {
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterArray.Rows = 1;
                                m_plotterArray.Columns = 2;
                                break;
                            }
                        case LayoutType.LayoutAssistent_2_Zeilen_1_Spalte:
                            {
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterArray.Rows = 2;
                                m_plotterArray.Columns = 1;
                                break;
                            }
                        case LayoutType.LayoutAssistent_2_Zeilen_2_Spalten:
                            {
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterList.Add(new Plotter(
                                    m_plotterArray.SubInstruments.AddNew(), this, m_MeasurementManager));
                                m_plotterArray.Rows = 2;
                                m_plotterArray.Columns = 2;
                                break;
                            }
                    }
                }
            }
            // InitialSettings runs only for newly created arrays, while InitialOpenSettings runs
            // for both kinds. The Created handler is hooked last, after the sub-instruments exist.
            InitialSettings();
            InitialOpenSettings();
            ConnectInternalPlotterEvents();
        }

        /// <summary>
        /// Wraps an array that already exists and builds a Plotter for each of its first N
        /// children, where N follows from the layout type as in the other constructor.
        /// </summary>
        public PlotterArray(PlotterArrayInstrument plotterArrayInstrument, 
            Layouts.Layout parent, IMeasurementManager measurementManager)
        {
            this.m_plotterArray = plotterArrayInstrument;
            this.m_plotterList = new List<Plotter>();
            this.m_MeasurementManager = measurementManager;
            if (parent != null)
            {
                IInstrumentCore instrumentCore = null;
                // The child counts read here (1, 2, 2, 4) match what the other constructor
                // creates, so the array is expected to hold that many children. A null parent or
                // an unlisted layout type leaves m_plotterList empty.
                switch (parent.LayoutType)
                {
                    case LayoutType.LayoutAssistent_Alternative:
                        {
                            instrumentCore = plotterArrayInstrument.Childs.GetItem(0) as IInstrumentCore;
                            m_plotterList.Add(new Plotter(instrumentCore, this, m_MeasurementManager));
                            break;
                        }
                    case LayoutType.LayoutAssistent_1_Zeile_2_Spalten:
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                instrumentCore = plotterArrayInstrument.Childs.GetItem(i) as IInstrumentCore;
                                m_plotterList.Add(new Plotter(instrumentCore, this, m_MeasurementManager));
                            }
                            break;
                        }
                    case LayoutType.LayoutAssistent_2_Zeilen_1_Spalte:
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                instrumentCore = plotterArrayInstrument.Childs.GetItem(i) as IInstrumentCore;
                                m_plotterList.Add(new Plotter(instrumentCore, this, m_MeasurementManager));
                            }
                            break;
                        }
                    case LayoutType.LayoutAssistent_2_Zeilen_2_Spalten:
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                instrumentCore = plotterArrayInstrument.Childs.GetItem(i) as IInstrumentCore;
                                m_plotterList.Add(new Plotter(instrumentCore, this, m_MeasurementManager));
                            }
                            break;
                        }
                }
            }
            // Only the open settings are reapplied here. InitialSettings is not called, so the
            // existing array keeps its own axis, navigation and resize-border settings.
            InitialOpenSettings();
            ConnectInternalPlotterEvents();
        }

        /// <summary>
        /// Delegate types for handing typed methods to ThreadInvoker.Invoke; SetRectangle carries
        /// the position argument of SetPositionImpl.
        /// </summary>
        delegate void SetDouble(double value);
        delegate void SetDoubleDouble(double value0, double value1);
        delegate void SetRectangle(Rectangle rectangle);


        /// <summary>
        /// Does not set the position itself; it passes SetPositionImpl and the rectangle to
        /// ThreadInvoker.Invoke.
        /// </summary>
        public void SetPosition(Rectangle position)
        {
            ThreadInvoker.Invoke(new SetRectangle(this.SetPositionImpl), position);
        }

        public void Delete()
        {
            // The handler must be unhooked before m_plotterArray is cleared below, because
            // DisconnectInternalPlotterEvents does nothing once that field is null.
            DisconnectInternalPlotterEvents();
            for (int i = 0; i < m_plotterList.Count; i++)
            {
                IInstrument plotter = m_plotterList[i];
                if (plotter != null)
                {
                    plotter.Delete();
                }
            }
            // Clearing both references turns later MeasurementStart, MeasurementCompleted and
            // settings calls into no-ops. m_plotterList is not cleared, so ConnectedSignals and
            // GridVisible still walk it.
            this.m_plotterArray = null;
            this.m_MeasurementManager = null;
        }

        /// <summary>
        /// Prepares every plotter sub-instrument for a new measurement, then notifies the
        /// measurement manager. Sub-instruments that are not Plotter2InstrumentAdapter are skipped.
        /// </summary>
        public void MeasurementStart()
        {
            if (this.m_MeasurementManager != null && this.m_plotterArray != null)
            {
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                    Plotter2InstrumentAdapter plotter = m_plotterArray.SubInstruments.GetItem(i)
                    as Plotter2InstrumentAdapter;
                    if (plotter != null)
                    {
                        ThreadInvoker.Invoke(new VoidVoidDelegate(plotter.InitForNewMeasurement));
                        ThreadInvoker.Invoke(new VoidVoidDelegate(plotter.MeasurementStarted));
                    }
                }
                // The manager is notified only after all plotters have been started: first of a
                // value change, then of a completed data transmission.
                ThreadInvoker.Invoke(new VoidVoidDelegate(this.m_MeasurementManager.OnValueChange));
                ThreadInvoker.Invoke(new VoidVoidDelegate(this.m_MeasurementManager.OnDataTransmissonComplete));
            }
        }

        /// <summary>
        /// Reverses the order of MeasurementStart: the manager is notified first, then each plotter
        /// gets BeforeMeasurementFinished followed by MeasurementFinished.
        /// </summary>
        public void MeasurementCompleted()
        {
            if (this.m_MeasurementManager != null && this.m_plotterArray != null)
            {
                ThreadInvoker.Invoke(new VoidVoidDelegate(this.m_MeasurementManager.OnValueChange));
                ThreadInvoker.Invoke(new VoidVoidDelegate(this.m_MeasurementManager.OnDataTransmissonComplete));
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                    Plotter2InstrumentAdapter plotter = m_plotterArray.SubInstruments.GetItem(i)
                        as Plotter2InstrumentAdapter;
                    if (plotter != null)
                    {
                        ThreadInvoker.Invoke(new VoidVoidDelegate(plotter.BeforeMeasurementFinished));
                        ThreadInvoker.Invoke(new VoidVoidDelegate(plotter.MeasurementFinished));
                    }
                }
                // This second completion notice comes after every plotter has finished, so the
                // manager hears of completion both before and after the plotters wrap up.
                ThreadInvoker.Invoke(new VoidVoidDelegate(this.m_MeasurementManager.OnDataTransmissonComplete));    
            }
        }

        /// <summary>
        /// Builds the full ConnectedSignals list on every call and searches it, so the result
        /// reflects the plotters' current connections.
        /// </summary>
        public bool ContainsSignal(ISignal signal)
        {
            return ConnectedSignals.Contains(signal);
        }


        /// <summary>
        /// Concatenates the signals of all plotters, in list order, into a new collection. A signal
        /// connected to two plotters appears twice, and an empty plotter list gives an empty
        /// collection.
        /// </summary>
        public System.Collections.Generic.ICollection<ISignal> ConnectedSignals
        {
            get
            {
                System.Collections.Generic.ICollection<ISignal> list = 
                    new System.Collections.ObjectModel.Collection<ISignal>();
                if (m_plotterList != null)
                {
                    foreach (Plotter plotter in m_plotterList)
                    {
                         foreach (ISignal signal in plotter.ConnectedSignals)
                         {
                             list.Add(signal);
                         }
                    }
                }
                return list;
            }
        }

        public bool GridVisible
        {
            get
            {
                // Starts at true and ANDs in each plotter's value, so the grid counts as visible
                // only when every plotter shows it. For example, true and false give false, and an
                // empty list gives true.
                bool visible = true;
                foreach (IInstrument plotter in m_plotterList)
                {
                    visible &= plotter.GridVisible;
                }

                return visible;
            }

            set
            {
                foreach (IInstrument plotter in m_plotterList)
                {
                    plotter.GridVisible = value;
                }
            }
        }

        /// <summary>
        /// With no array, nothing is hooked and OnPlotterArrayCreated never runs.
        /// </summary>
        private void ConnectInternalPlotterEvents()
        {
            if (m_plotterArray != null)
            {
                m_plotterArray.Created += new EventHandler(OnPlotterArrayCreated);
            }
        }

        private void DisconnectInternalPlotterEvents()
        {
            if (m_plotterArray != null)
            {
                m_plotterArray.Created -= new EventHandler(OnPlotterArrayCreated);
            }
        }

        private void InitialSettings()
        {
            ThreadInvoker.Invoke(new VoidVoidDelegate(InitialSettingsImpl));
        }

        private void InitialSettingsImpl()
        {
            if (this.m_MeasurementManager != null && this.m_plotterArray != null)
            {
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                    Plotter2InstrumentAdapter plotter = m_plotterArray.SubInstruments.GetItem(i)
                    as Plotter2InstrumentAdapter;
                    if (plotter != null)
                    {
                        plotter.Settings.CompleteTimeNavigationRangeVisible = false;
                        plotter.Settings.SynchronizedEnabled = false;
                        plotter.YAxes.ActiveSignalHighlighted = false;
                        plotter.YAxes.StackedView = false;
                        plotter.ExtentManager.SetSplitterPosition(HeaderAreaSplitter, 1.0);
                        // Only a label that matches the default pattern exactly is shortened. For
                        // example, "{%VARIABLE%} [{%UNIT%}]" becomes "{%VARIABLE%}", while any
                        // other text is kept. Only Y axes are handled here.
                        foreach (YAxis axis in plotter.YAxes)
                        {
                            if (axis.Label == "{%VARIABLE%} [{%UNIT%}]")
                            {
                                axis.Label = "{%VARIABLE%}";
                            }
                        }
                    }
                }
                m_plotterArray.ResizeBorder.Enabled = false;
            }
        }

        /// <summary>
        /// Both constructors call this, so these settings hold for new and existing arrays alike.
        /// </summary>
        private void InitialOpenSettings()
        {
            ThreadInvoker.Invoke(new VoidVoidDelegate(InitialOpenSettingsImpl));
        }

        private void InitialOpenSettingsImpl()
        {
            if (this.m_MeasurementManager != null && this.m_plotterArray != null)
            {
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                    Plotter2InstrumentAdapter plotter = m_plotterArray.SubInstruments.GetItem(i)
                    as Plotter2InstrumentAdapter;
                    if (plotter != null)
                    {
                        // Each plotter, and then the array itself, gets custom header visibility
                        // switched on with the header hidden.
                        plotter.UseCustomHeaderVisibility = true;
                        plotter.HeaderVisible = false;
                        // Same splitter setting as in InitialSettingsImpl; repeating it here means
                        // arrays wrapped by the second constructor get it too.
                        plotter.ExtentManager.SetSplitterPosition(HeaderAreaSplitter, 1.0);
                    }
                }
                m_plotterArray.UseCustomHeaderVisibility = true;
                m_plotterArray.HeaderVisible = false;
                m_plotterArray.ArraySynchonization.HeaderSynchronizationEnabled = false;
                // Every sub-instrument is passed to SelectItem in index order, after header
                // synchronization has been switched off.
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                     m_plotterArray.PlotterArraySubInstruments.SelectItem(m_plotterArray.SubInstruments.GetItem(i));
                }
                m_plotterArray.ColoredSelection.Enabled = false;
            }
        }

        private void SetPositionImpl(Rectangle position)
        {
            if (m_plotterArray != null)
            {
                m_plotterArray.Position = position;
            }
        }

        /// <summary>
        /// Repeats the Y-axis label shortening when the array raises Created, and also applies it
        /// to the X axis, which InitialSettingsImpl leaves untouched.
        /// </summary>
        private void OnPlotterArrayCreated(object sender, EventArgs e)
        {
            if (m_plotterArray != null && m_plotterArray.SubInstruments != null)
            {
                for (int i = 0; i < m_plotterArray.SubInstruments.Count; i++)
                {
                    Plotter2InstrumentAdapter plotter = m_plotterArray.SubInstruments.GetItem(i)
                    as Plotter2InstrumentAdapter;
                    if (plotter != null)
                    {
                        foreach (YAxis axis in plotter.YAxes)
                        {
                            if (axis.Label == "{%VARIABLE%} [{%UNIT%}]")
                            {
                                axis.Label = "{%VARIABLE%}";
                            }
                        }
                        // The X axis uses the same exact-match rule: only the default pattern is
                        // shortened, and other labels stay.
                        if (plotter.XAxis.Label == "{%VARIABLE%} [{%UNIT%}]")
                        {
                            plotter.XAxis.Label = "{%VARIABLE%}";
                        }
                    }
                }
            }
        }
    }
}
