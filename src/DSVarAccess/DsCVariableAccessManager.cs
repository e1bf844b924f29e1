using System;
using torneTec.Common.VariableAccessLib;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ValueStoreKernelLib3;

namespace torneTec.ModelDesk.PlotManager.DSVarAccess
{
    /// <summary>
    /// The bridge between the layouter's variable access and the measurements of the active layout
    /// configuration. The layouter asks it to resolve a signal dropped on an instrument, to connect an
    /// instrument to a variable (the value store that holds the variable's values), and it learns from it
    /// when new values arrived. The PlotManager's instruments use it to resolve a layouter variable to
    /// the signal of the active measurement manager.
    /// </summary>
    public sealed class DsCVariableAccessManager : IVaVariableProvider
    {
        #region Fields

        private static readonly DsCVariableAccessManager instance = new DsCVariableAccessManager();

        /// <summary>
        /// The measurement manager of the active layout configuration; null while none is active.
        /// </summary>
        private IMeasurementManager measurementManager;

        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// True while this manager is registered with the host's variable access.
        /// </summary>
        private bool isAdvised;

        #endregion

        #region Constructor

        private DsCVariableAccessManager()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the one and only instance.
        /// </summary>
        public static DsCVariableAccessManager Instance
        {
            get { return instance; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when new values were appended to the value stores of the measurements.
        /// </summary>
        public event EventHandler ValuesChanged;

        /// <summary>
        /// Raised when a data transmission of the data acquisition completed.
        /// </summary>
        public event EventHandler DataTransmissionCompleted;

        #endregion

        #region Methods

        /// <summary>
        /// Registers this manager with the host's variable access, so that the layouter resolves and
        /// connects PlotManager variables through it. A second call does nothing.
        /// </summary>
        public void Advise()
        {
            if (!isAdvised)
            {
                VaVariableAccessService.Register(this);
                isAdvised = true;
            }
        }

        /// <summary>
        /// Removes this manager from the host's variable access and drops the measurement manager and
        /// the message wrapper of the component.
        /// </summary>
        public void Unadvise()
        {
            if (isAdvised)
            {
                VaVariableAccessService.Unregister(this);
                isAdvised = false;
            }

            SetMeasurementManager(null);
            messageWrapper = null;
        }

        /// <summary>
        /// Sets the message wrapper used for messages and the log file.
        /// </summary>
        /// <param name="messageManager">The component's message wrapper.</param>
        public void SetMessageWrapper(IMessageWrapperExt messageManager)
        {
            messageWrapper = messageManager;
        }

        /// <summary>
        /// Sets the measurement manager of the active layout configuration. Its value notifications are
        /// passed on to the layouter from now on, those of the previous manager no longer.
        /// </summary>
        /// <param name="measureManager">The measurement manager, or null if no configuration is active.</param>
        public void SetMeasurementManager(IMeasurementManager measureManager)
        {
            if (measurementManager is MeasurementManager previousManager)
            {
                previousManager.OnValueChanged -= OnValueChanged;
                previousManager.OnDataTransmissionCompleted -= OnDataTransmissionCompleted;
            }

            measurementManager = measureManager;

            if (measurementManager is MeasurementManager newManager)
            {
                newManager.OnValueChanged += OnValueChanged;
                newManager.OnDataTransmissionCompleted += OnDataTransmissionCompleted;
            }
        }

        /// <summary>
        /// Returns the signal of the active measurement manager that a layouter variable refers to. The
        /// variable is repaired first (a variable without a measurement path is looked up in the
        /// recorded and then in the simulation measurements), as when a layout is loaded.
        /// </summary>
        /// <param name="variableInfo">The variable of an instrument.</param>
        /// <returns>The signal, or null if there is no such signal or no active measurement manager.</returns>
        public ISignal GetSignal(IVaVariableInfo variableInfo)
        {
            ISignal signal = null;

            if (variableInfo != null && measurementManager != null)
            {
                IVaVariableInfo repairedVariableInfo = measurementManager.RepairVariableInfo(variableInfo);
                if (repairedVariableInfo != null)
                {
                    signal = measurementManager.GetSignal(repairedVariableInfo);
                }
            }

            return signal;
        }

        #endregion

        #region IVaVariableProvider Members

        /// <summary>
        /// Resolves a signal dropped on an instrument (the Signal Selector's variable description: the
        /// measurement ID and the signal's full path) to a variable.
        /// </summary>
        /// <param name="measurementId">The ID of the measurement that holds the signal.</param>
        /// <param name="signalPath">The full path of the signal in the measurement.</param>
        /// <returns>
        /// A <see cref="DsCRecordedVariableInfo"/> for a signal of a recorded measurement, a
        /// <see cref="DsCVariableInfo"/> for a signal of a simulation measurement, or null if the signal
        /// is not found.
        /// </returns>
        public IVaVariableInfo ResolveVariable(Guid measurementId, string signalPath)
        {
            IMeasurement measurement = measurementManager?.GetMeasurementByID(measurementId);
            ISignal signal = measurement?.FindSignal(signalPath, SignalType.ModelNamespace);

            if (signal == null)
            {
                messageWrapper?.LogfileWriteLine("DsCVariableAccessManager:ResolveVariable");
                messageWrapper?.LogfileWriteLine("|- Signal not found: " + signalPath);
                return null;
            }

            string variableName = CreateVariableName(measurement, signal.FullPath);
            if (measurement.MeasurementType == MeasurementType.Recorded)
            {
                return new DsCRecordedVariableInfo(signal.FullPath, variableName);
            }

            return new DsCVariableInfo(signal.FullPath, variableName, measurement.BaseTracePath);
        }

        /// <summary>
        /// Connects an instrument to a variable: the signal is registered with its measurement, so that
        /// the data acquisition records it, and the value store of the signal is returned.
        /// </summary>
        /// <param name="variableInfo">The variable to connect.</param>
        /// <returns>
        /// The value store that holds the values of the signal (its time axis holds the time stamps), or
        /// null if the variable does not resolve to a signal of an open measurement.
        /// </returns>
        public ValueStoreClass ConnectVariable(IVaVariableInfo variableInfo)
        {
            ISignal signal = GetSignal(variableInfo);
            IMeasurement measurement = signal != null ? measurementManager.GetMeasurementByID(signal.MeasurementID) : null;

            if (measurement == null)
            {
                if (variableInfo != null)
                {
                    messageWrapper?.Submit(new IDS_LAYOUT_SIGNAL_NOT_FOUND(variableInfo.VariableName));
                }
                return null;
            }

            // The reference is released again when the instrument deletes the connection
            // (PlotterBase.RemoveSignal -> Measurement.RemoveMeasurementSignal).
            (measurement as Measurement)?.AddMeasurementSignal(signal);

            return measurement.GetValueStore(signal);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns the name of a variable as shown in the instruments, as the measurement manager names
        /// the variables it repairs.
        /// </summary>
        private string CreateVariableName(IMeasurement measurement, string signalPath)
        {
            if (measurementManager is MeasurementManager manager)
            {
                return manager.CreateVariableName(measurement.NameWithInstanceNumber, signalPath);
            }

            return signalPath;
        }

        private void OnValueChanged()
        {
            ValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnDataTransmissionCompleted()
        {
            DataTransmissionCompleted?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
