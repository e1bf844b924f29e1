using System.Collections.Generic;
using System.Linq;

using torneTec.ModelDesk.PlotManager.Utils;
using torneTec.ModelDesk.PlotManagerInterfaces;

using torneTec.Visualization.Instruments.Plotter;

namespace torneTec.ModelDesk.PlotManager.Instruments
{
    /// <summary>
    /// Object that represents a time plotter
    /// </summary>
    public class TimePlotter : PlotterBase, IPlotterTime
    {
        #region IPlotterTime implementation

        /// <summary>
        /// Invoked when a signal was added
        /// </summary>
        public event TimePlotterSignalChangedHandler SignalAdded;

        /// <summary>
        /// Invoked when a signal was removed
        /// </summary>
        public event TimePlotterSignalChangedHandler SignalRemoved;

        /// <summary>
        /// Returns the active (currently used) plot of the instrument
        /// </summary>
        public BasePlot ActivePlot
        {
            // Null before initialization; the Initialized check comes first, so WrappedPlotter is
            // only read once a model is in place.
            get { return Initialized && WrappedPlotter.ActivePlot != null ? WrappedPlotter.ActivePlot : null; }
        }

        /// <summary>
        /// The signal that are connected to this instrument model
        /// </summary>
        public override IList<ISignal> ConnectedSignals
        {
            get
            {
                List<ISignal> connectedSignals = new List<ISignal>();

                //Check if a curve object exists
                if (WrappedPlotter?.ActivePlot != null && MeasurementManager != null)
                {
                    // A plotter without an active plot has no connected signals.
                    foreach (Axis axis in WrappedPlotter.ActivePlot.YAxesManager)
                    {
                        foreach (Signal internalSignal in axis.Signals)
                        {
                            //Convert to the signal object
                            torneTec.Common.VariableAccessLib.IVaVariableInfo variableInfo = internalSignal?.DefaultVariable?.VariableInfo;
                            // Signals without a default variable or unique name cannot be resolved
                            // in the measurement and are skipped.
                            if (variableInfo?.UniqueName != null)
                            {
                                ISignal signal = null;

                                //Load the signal from the measurement
                                signal = MeasurementManager.GetSignal(variableInfo);
                                // Several curves can show the same variable, so the comparer keeps
                                // each measurement signal in the list only once.
                                if (signal != null && !connectedSignals.Contains(signal, signalComparer))
                                {
                                    connectedSignals.Add(signal);
                                }
                            }
                        }
                    }
                }

                // The list is rebuilt on every read; adding to or removing from it does not change
                // the plotter.
                return connectedSignals;
            }
        }
        #endregion

        #region IPlotter implementation

        /// <summary>
        /// Returns or sets whether the grid is visible for the instrument model (readonly in the EVAL mode of ModelDesk)
        /// </summary>
        public override bool GridVisible
        {
            // Returns false before initialization instead of touching the model.
            get { return Initialized && WrappedPlotter.ActivePlot.Grid.Enabled; }
            set
            {
                // Before initialization the value is dropped without any error.
                if (Initialized)
                    WrappedPlotter.ActivePlot.Grid.Enabled = value;
            }
        }

        #endregion

        #region IInstrument Implementation

        /// <summary>
        /// This method configures the instrument for modeldesk. It is called when the layout is set into configure
        /// mode.
        /// </summary>
        public override void ConfigureInstrument()
        {
            if (!Initialized) return;

            WrappedPlotter.InstrumentBorder.Enabled = false;
            WrappedPlotter.Toolbar.ButtonVisible = false;

            // Continuous mode is forced while the layout is configured, whatever the plot was set
            // to before.
            WrappedPlotter.ActivePlot.DaqManager.PlotterMode = torneTec.Common.Automation.Enums.PlotterMode.Continuous;
        }

        /// <summary>
        /// This method is called when the measurement is started in modeldesk EVAL mode
        /// </summary>
        public override void MeasurementStart()
        {
            if (!Initialized) return;
            // Called only after initialization, so the model's tool states are in place.
            WrappedPlotter.ToolStates.StartMeasurement();
        }

        /// <summary>
        /// This method is called when the measurement is completed in modeldesk EVAL mode
        /// </summary>
        public override void MeasurementCompleted()
        {
            if (!Initialized) return;
            WrappedPlotter.ToolStates.StopMeasurement();
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Wrapped instance of the time plotter object model
        /// </summary>
        TimePlotterInstrument WrappedPlotter
        {
            get { return Instrument as TimePlotterInstrument; }
        }

        #endregion

        #region Event implementation

        /// <summary>
        /// Called when a signal was connected
        /// </summary>
        /// <param name="sender">The object model instance of the instrument</param>
        /// <param name="connectionObject">The signal for which a connection got added</param>
        /// <param name="propertyName">The name of the property, that opens the connection</param>
        /// <param name="variable">The variable that got added to the signal</param>
        protected override void InstrumentOnConnectionAdded(object sender, object connectionObject,
            string propertyName, object variable)
        {
            if (connectionObject is Signal internalSignal)
            {
                // SignalAdded is only raised for signals whose Y axis has an Axis chart client.
                Axis axis = internalSignal.YChartAxis.ChartClient as Axis;
                if (axis != null)
                {
                    //Invoke the corresponding handler
                    SignalAdded?.Invoke(axis, internalSignal);
                }
            }
        }

        /// <summary>
        /// Called when a signal gets removed by the user in modeldesk GUI
        /// </summary>
        /// <param name="sender">The object model instance of the instrument</param>
        /// <param name="connectionObject">The signal whose connection is deleting</param>
        /// <param name="propertyName">The property name of the signal getting deleted</param>
        /// <param name="variable">The variable that gets deleted</param>
        protected override void InstrumentOnConnectionDeleting(object sender,
            object connectionObject, string propertyName, object variable)
        {
            //Check the type of the object
            if (!(connectionObject is Signal internalSignal) || internalSignal.DefaultVariable == null) return;

            //The variable
            torneTec.Common.VariableAccessLib.IVaVariableInfo variableInfo = internalSignal.DefaultVariable.VariableInfo;
            // Without a manager the signal cannot be looked up, so nothing is removed and no event
            // is raised.
            if (variableInfo == null || MeasurementManager == null) return;

            ISignal signal = null;

            //load from the measurement
            signal = MeasurementManager.GetSignal(variableInfo);

            //Remove the signal
            RemoveSignal(signal);

            //Get the client from the axis (either additional or contained in the signal)
            Axis axis = internalSignal.YChartAxis.ChartClient as Axis;

            // The measurement signal is removed even when no Axis is found; only the SignalRemoved
            // event depends on it.
            if (axis != null)
            {
                //Invoke the corresponding event
                SignalRemoved?.Invoke(axis, internalSignal);
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Used to compare whether signals are identical
        /// </summary>
        private SignalEqualityComparer signalComparer = new SignalEqualityComparer();

        #endregion
    }
}
