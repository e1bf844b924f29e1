/*
 * Wraps a plot instrument adapter and keeps the measurement manager in step with the signals the
 * plot shows. Connected signals are found by walking every Y axis and then the X axis, turning
 * each signal's main variable unique name into a measurement signal through the manager. Removal
 * notices carry axis and signal indices, which are resolved to a measurement signal that is then
 * removed from the measurement owning it. Delete removes every connected signal from its
 * measurement before both references are dropped; after that, the members here fall back to empty,
 * null, false or no-op results.
 */
namespace torneTec.ModelDesk.PlotManager.Instruments
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using torneTec.ModelDesk.PlotManagerInterfaces;
    using torneTec.Visualization.Instruments.Adapter;

    public partial class Plotter : IInstrument
    {
        Plotter2InstrumentAdapter m_internalPlotter = null;
        IMeasurementManager m_MeasurementManager = null;

        public Plotter(torneTec.Visualization.Layouter.IInstrumentCore plotter, PlotterArray parent, IMeasurementManager measurementManager)
        {
            // The as-cast leaves this null when the given core is not a Plotter2InstrumentAdapter,
            // the same state Delete leaves, so readers check it first.
            m_internalPlotter = plotter as Plotter2InstrumentAdapter;
            m_MeasurementManager = measurementManager;

            // Paired with DisconnectInternalPlotterEvents in Delete.
            this.ConnectInternalPlotterEvents();
        }

        public void SetPosition(System.Drawing.Rectangle position)
        {
          
        }
        
        #region private methods
        private delegate void SetDouble(double value);
        private delegate void SetDoubleDouble(double value0, double value1);
        private delegate void SetRectangle(Rectangle rectangle);

        #endregion

        #region IInstrument Members


        public void Delete()
        {
            // Must run before the fields are cleared: ConnectedSignals returns an empty collection
            // once either reference is null, so reversing the order would leave every signal in
            // its measurement.
            this.RemoveAllSignalFromMeasurements();
            this.DisconnectInternalPlotterEvents();

            m_internalPlotter = null;
            m_MeasurementManager = null;
        }

        public bool ContainsSignal(ISignal signal)
        {
            // Rebuilds the whole collection on every call, so each check walks all axes and
            // queries the manager once per signal; Contains uses ISignal's default equality, not
            // SignalEqualityComparer.
            return this.ConnectedSignals.Contains(signal);
        }

        public ICollection<ISignal> ConnectedSignals
        {
            get
            {
                // A fresh collection each time; with a null manager or plotter it comes back
                // empty.
                var connectedSignals = new Collection<ISignal>();
                if ((m_MeasurementManager != null) && (m_internalPlotter != null))
                {
                    // Any exception while walking the axes is swallowed, and the signals gathered
                    // up to that point are returned.
                    try
                    {
                        {
                            foreach (torneTec.Visualization.Instruments.Adapter.YAxis axis in m_internalPlotter.YAxes)
                            {
                                foreach (Signal signal in axis.Signals)
                                {
                                    var variable = signal.MainVariable;
                                    if (variable != null)
                                    {
                                        // Signals whose unique name the manager does not know are
                                        // skipped; a signal shown on two Y axes is added twice,
                                        // because Collection keeps duplicates.
                                        var currentSignal = m_MeasurementManager.GetSignalByFullPath(variable.UniqueName);
                                        if (currentSignal != null)
                                        {
                                            connectedSignals.Add(currentSignal);
                                        }
                                    }
                                }
                            }
                        }

                        {
                            // The X axis signal is added after all Y axis signals, so when present
                            // it ends up last.
                            var mySignal = m_internalPlotter.XAxis.XYSignal;
                            {
                                {
                                    if (mySignal != null)
                                    {
                                        var variable = mySignal.MainVariable;

                                        if (variable != null)
                                        {
                                            var currentSignal = m_MeasurementManager.GetSignalByFullPath(variable.UniqueName);
                                            if (currentSignal != null)
                                            {
                                                connectedSignals.Add(currentSignal);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return connectedSignals;
            }
        }

        public bool GridVisible
        {
            set
            {
                // Without a plotter or grid the value is dropped silently, and the getter then
                // reports false.
                if ((m_internalPlotter != null) && (m_internalPlotter.Grid != null))
                {
                    this.m_internalPlotter.Grid.Visible = value;
                }
            }

            get
            {
                bool isVisible = false;
                if ((null != m_internalPlotter) && (null != m_internalPlotter.Grid))
                {
                    isVisible = m_internalPlotter.Grid.Visible;
                }
                return isVisible;
            }
        }

        #endregion

        private void RemoveSignalFromMeasurements(ISignal signal)
        {
            if ((signal != null) && (m_MeasurementManager != null))
            {
                // The signal is removed from the measurement named by its own MeasurementID; an ID
                // the manager does not know changes nothing.
                IMeasurement measurement = m_MeasurementManager.GetMeasurementByID(signal.MeasurementID);
                if (measurement != null)
                {
                    measurement.RemoveMeasurementSignal(signal);
                }
            }
        }

        /// <summary>
        /// The Y axis is tried first; the X axis signal is used only when the indices address no
        /// Y axis signal.
        /// </summary>
        private ISignal GetSignalByAxisAndIndex(int axisIndex, int signalIndex)
        {
            ISignal signal = null;
            if ((m_MeasurementManager != null) && (m_internalPlotter != null))
            {
                try
                {
                    {
                        // Example: with two Y axes and axisIndex 2, Count > axisIndex fails and
                        // the Y branch is skipped; the same happens when the chosen axis has three
                        // signals and signalIndex is 3.
                        if (m_internalPlotter.YAxes != null &&
                            m_internalPlotter.YAxes.Count > axisIndex)
                        {
                            torneTec.Visualization.Instruments.Adapter.YAxis axis = m_internalPlotter.YAxes.Item(axisIndex);
                            if (axis != null &&
                                axis.Signals != null &&
                                axis.Signals.Count > signalIndex)
                            {
                                Signal currentSignal = axis.Signals.Item(signalIndex);
                                if (currentSignal != null)
                                {
                                    var variable = currentSignal.MainVariable;
                                    signal = m_MeasurementManager.GetSignalByFullPath(variable.UniqueName);
                                    // The Y axis signal is the one removed, even when no
                                    // measurement signal matches it.
                                    return signal;
                                }
                            }
                        }
                    }

                    {
                        // This fallback runs only when the indices address no Y axis signal.
                        if (m_internalPlotter.XAxis != null && signal == null)
                        {
                            var mySignal = m_internalPlotter.XAxis.XYSignal;
                            if (mySignal != null)
                            {
                                var variable = mySignal.MainVariable;
                                signal = m_MeasurementManager.GetSignalByFullPath(variable.UniqueName);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
         

            return signal;
        }

        private void RemoveAllSignalFromMeasurements()
        {
            // ConnectedSignals builds a new collection, so removing signals from measurements does
            // not alter the sequence being iterated.
            foreach (ISignal signal in ConnectedSignals)
            {
                RemoveSignalFromMeasurements(signal);
            }
        }

        private void OnInternalPlotterSignalRemoving(int AxisKey, int SignalKey)
        {
            // The keys are used as positions into YAxes and into the chosen axis's Signals.
            ISignal signal = GetSignalByAxisAndIndex(AxisKey, SignalKey);
            if (signal != null)
            {
                RemoveSignalFromMeasurements(signal);
            }
        }

        private void OnAxesPropertyChangedEvent(string propertyIdentification)
        {
            if (m_internalPlotter != null && m_internalPlotter.YAxes != null && m_internalPlotter.YAxes.ActiveAxis != null)
            {
                // Exact, case-sensitive match on the template with the unit part; once rewritten
                // to the variable-only template the label no longer matches, so later calls leave
                // it unchanged, as they do any other label.
                if (m_internalPlotter.YAxes.ActiveAxis.Label == "{%VARIABLE%} [{%UNIT%}]")
                {
                    m_internalPlotter.YAxes.ActiveAxis.Label = "{%VARIABLE%}";
                }
            }
        }
    }
}
