using System.Collections.Generic;
using torneTec.Common.Automation.Enums;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.Visualization.Instruments.XYPlotter;
using XYPlotterInstrument = torneTec.Visualization.Instruments.XYPlotter.XYPlotterInstrument;

namespace torneTec.ModelDesk.PlotManager.Instruments
{
    /// <summary>
    /// Represents the xy plotter in modeldesk
    /// </summary>
    public class XYPlotter : PlotterBase, IPlotterXY
    {
        #region IPlotter implementation

        /// <summary>
        /// Invoked when a signal was added
        /// </summary>
        public event XYPlotterSignalChangedHandler SignalAdded;

        /// <summary>
        /// Invoked when a signal was removed
        /// </summary>
        public event XYPlotterSignalChangedHandler SignalRemoved;

        /// <summary>
        /// Returns the curves of the plotter
        /// </summary>
        public CurveManager Curves
        {
            // Null when the plotter is not initialized or has no active XY plot.
            get { return Initialized && WrappedPlotter.ActiveXYPlot != null ? WrappedPlotter.ActiveXYPlot.Curves : null; }
        }

        /// <summary>
        /// Returns or sets whether the grid is visible for the instrument model (readonly in the EVAL mode of modeldesk)
        /// </summary>
        public override bool GridVisible
        {
            // Unlike the time plotter, the grid flag is kept on the XY plotter itself, not on a
            // plot.
            get { return Initialized && WrappedPlotter.GridEnabled; }
            set
            {
                if (Initialized)
                    WrappedPlotter.GridEnabled = value;
            }
        }

        /// <summary>
        /// Configures the instrument
        /// </summary>
    
        public override void ConfigureInstrument()
        {
            if (!Initialized) return;

            // The XY plotter only hides its border; toolbar and acquisition mode keep their
            // current settings.
            WrappedPlotter.InstrumentBorder.Enabled = false;
        }

        #endregion

        #region PlotterBase implementation

        /// <summary>
        /// The signal that are connected to this instrument model
        /// </summary>
        public override IList<ISignal> ConnectedSignals
        {
            get
            {
                List<ISignal> connectedSignals = new List<ISignal>();

                //Check if a curve object exists
                if (WrappedPlotter != null && MeasurementManager != null)
                {
                    foreach (Curve internalCurve in WrappedPlotter.Curves)
                    {
                        // Each curve adds its X and then its Y signal, so a curve with n entries
                        // gives 2n items, and duplicates are kept.
                        var xvariableInfo = internalCurve.XVariable.VariableManager.GetVariableInfo();
                        var yvariableInfo = internalCurve.YVariable.VariableManager.GetVariableInfo();
                        // Signals are resolved through the DsCVariableAccessManager singleton
                        // rather than MeasurementManager, and a null result is still added to the
                        // list.
                        ISignal Xsignal = torneTec.ModelDesk.PlotManager.DSVarAccess.DsCVariableAccessManager.Instance.GetSignal(xvariableInfo);
                        ISignal Ysignal = torneTec.ModelDesk.PlotManager.DSVarAccess.DsCVariableAccessManager.Instance.GetSignal(yvariableInfo);
                        connectedSignals.Add(Xsignal);
                        connectedSignals.Add(Ysignal);
                    }
                }

                return connectedSignals;
            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Returns the native structured version of PlotterInstrument
        /// </summary>
        XYPlotterInstrument WrappedPlotter
        {
            get { return Instrument as XYPlotterInstrument; }
        }
        #endregion

        #region Event implementation

        /// <summary>
        /// Called when a curve variable was connected for a curve
        /// </summary>
        /// <param name="sender">The object model instance of the instrument</param>
        /// <param name="connectionObject">The curve variable for which a connection got added</param>
        /// <param name="propertyName">The name of the property, that opens the connection</param>
        /// <param name="variable">The variable that got added to the curve variable</param>
        protected override void InstrumentOnConnectionAdded(object sender, object connectionObject,
            string propertyName, object variable)
        {
            //Check the type of the object
            if (connectionObject is CurveVariable curveVariable)
            {
                //Get the active curve
                Curve curve = (sender as XYPlotterInstrument).ActiveXYPlot.Curves.ActiveCurve;

                //Invoke the corresponding handler
                if (curve != null)
                {
                    // The curve passed on is the plot's active curve, not one found from the
                    // connected variable.
                    SignalAdded?.Invoke(curve, curveVariable);
                }
            }
        }

        /// <summary>
        /// Called when a curve variable was disconnected for a curve
        /// </summary>
        /// <param name="sender">The object model instance of the instrument</param>
        /// <param name="connectionObject">The curve variable whose connection is deleting</param>
        /// <param name="propertyName">The property name of the curve variable getting deleted</param>
        /// <param name="variable">The variable that gets deleted</param>
        protected override void InstrumentOnConnectionDeleting(object sender,
            object connectionObject, string propertyName, object variable)
        {
            //Check the type of the object
            if (connectionObject is CurveVariable curveVariable &&
               curveVariable.VariableManager != null &&
               curveVariable.VariableManager.MainVariableAdapter != null &&
               curveVariable.VariableManager.MainVariableAdapter.VariableAccessor != null)
            {
                //The variable
                torneTec.Common.VariableAccessLib.IVaVariableInfo variableInfo = curveVariable.VariableManager.MainVariableAdapter.VariableAccessor.VariableInfo;
                // The variable is resolved through the main adapter's accessor, which is
                // null-checked step by step in the condition above.
                if (variableInfo == null || MeasurementManager == null) return;

                ISignal signal = null;

                //load from the measurement
                signal = MeasurementManager.GetSignal(variableInfo);

                //Remove the signal
                RemoveSignal(signal);

                //Get the active curve
                Curve curve = (sender as XYPlotterInstrument).ActiveXYPlot.Curves.ActiveCurve;
                // SignalRemoved is raised only when the plot has an active curve; the measurement
                // signal has already been removed either way.
                if (curve != null)
                {
                    //Invoke the corresponding event
                    SignalRemoved?.Invoke(curve, curveVariable);
                }
            }
        }
        #endregion
    }
}
