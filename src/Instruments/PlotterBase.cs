using System.Collections.Generic;

using torneTec.ModelDesk.PlotManagerInterfaces;

using torneTec.Visualization.Automation;
using torneTec.Visualization.Layouter;

namespace torneTec.ModelDesk.PlotManager.Instruments
{
    /// <summary>
    /// This class represents the base class for all plotters
    /// </summary>
    public abstract class PlotterBase : IInstrument
    {
        #region IInstrument Implementation

        /// <summary>
        /// This method configures the instrument for ModelDesk. It is called when the layout is set into configure
        /// mode.
        /// </summary>
        public abstract void ConfigureInstrument();

        /// <summary>
        /// The signal that are connected to this instrument model
        /// </summary>
        public abstract IList<ISignal> ConnectedSignals { get; }

        /// <summary>
        /// Returns or sets whether the grid is visible for the instrument model (readonly in the EVAL mode of ModelDesk)
        /// </summary>
        public abstract bool GridVisible { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Contains the instrument model of this class
        /// </summary>
        protected IInstrumentCore Instrument { get; set; }

        /// <summary>
        /// Contains the measurement manager in which the instrument is registered
        /// </summary>
        protected IMeasurementManager MeasurementManager { get; set; }

        /// <summary>
        /// Returns if the instrument is correctly initialized.
        /// </summary>
        protected bool Initialized { get; set; }

        /// <summary>
        /// Toggles the XY-Mode
        /// </summary>
        public virtual bool XYModeEnabled { get; set; }

        /// <summary>
        /// Returns the unique id for the current instrument instance.
        /// 
        /// This method is only for internal usage in the scope of this software.
        /// It cannot be used to identify instruments cross measurements.
        /// </summary>
        /// <returns>The unique id of the instrument.</returns>
        public int UniqueID
        {
            get
            {
                // Zero stands for "no instrument", so callers also get 0 after Delete has cleared
                // the model or before Initialize has run.
                if (Instrument == null) return 0;
                return Instrument.UniqueID;
            }
        }

        #endregion

        #region Life cycle

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="instrument">The instrument model</param>
        /// <param name="measurementManager">The measurement manager of the instrument</param>
        /// <returns>Whether the initialization was successful or not</returns>
        public bool Initialize(IInstrumentCore instrument, IMeasurementManager measurementManager)
        {
            // A second call keeps the first instrument and manager and never registers the
            // connection events twice, so handlers fire only once per change.
            if (Initialized) return true;

            //save the members
            Instrument = instrument;
            // Both values are stored even when one is null, so a failed initialization still
            // leaves a non-null Instrument behind.
            MeasurementManager = measurementManager;

            //Deselect the created instrument model
            Initialized = Instrument != null && MeasurementManager != null;
            // The instrument is deselected whenever a model was passed, even if the manager is
            // null and Initialized ends up false.
            if (Instrument != null)
            {
                Instrument.Select(false);
            }

            //Register for the needed instrument events
            // Only an initialized plotter registers, because Delete, which unregisters them,
            // returns early for any other.
            if (Initialized) RegisterEvents();

            return Initialized;
        }

        /// <summary>
        /// Deletes the instrument
        /// </summary>
        public virtual void Delete()
        {
            //Check if the plotter is initialized
            if (!Initialized || Instrument == null) return;

            //First of all remove all signal
            foreach (ISignal internalSignal in ConnectedSignals)
            {
                // Signals are removed while the instrument and its events still exist, because the
                // subclasses build ConnectedSignals from the live instrument model.
                RemoveSignal(internalSignal);
            }

            // Handlers are detached before the model is deleted so that its deletion cannot call
            // back into this half-torn-down object.
            UnregisterEvents();

            //Delete the instrument model
            Instrument.Delete();
            // Clearing the reference makes UniqueID return 0 and makes a second Delete return
            // early.
            Instrument = null;

            // Initialize can run again after this, because its early return only checks this flag.
            Initialized = false;
        }

        /// <summary>
        /// This method is called when the measurement is started in ModelDesk EVAL mode
        /// </summary>
        public virtual void MeasurementStart()
        {
            //No default implementation
        }

        /// <summary>
        /// This method is called when the measurement is completed in ModelDesk EVAL mode
        /// </summary>
        public virtual void MeasurementCompleted()
        {
            //No default implementation
        }

        /// <summary>
        /// Copies the member from the source instrument to this instrument
        /// </summary>
        /// <param name="source">The source instrument</param>
        public virtual void CopyFrom(IInstrumentCore source)
        {
            // Only the position is copied; subclasses extend this for their own settings.
            if (source != null && Initialized)
            {
                Instrument.Position = source.Position;
            }
        }

        /// <summary>
        /// Registers generic events, specialized classes have to call this
        /// method and add their own events
        /// </summary>
        protected virtual void RegisterEvents()
        {
            //Register for the connection events of the instrument model
            if (Instrument is IViConnectableInstrumentEvents plotter)
            {
                // The subclass handlers keep the measurement in step with the signals the user
                // adds to or removes from the plotter.
                plotter.ConnectionDeleting += InstrumentOnConnectionDeleting;
                plotter.ConnectionAdded += InstrumentOnConnectionAdded;
            }
        }

        /// <summary>
        /// Unregisters the events added in the RegisterEvents method
        /// </summary>
        protected virtual void UnregisterEvents()
        {
            //Unregister from the connection events of the instrument model
            if (Instrument is IViConnectableInstrumentEvents plotter)
            {
                // These must match the subscriptions in RegisterEvents, or the deleted model keeps
                // this object alive and keeps calling it.
                plotter.ConnectionDeleting -= InstrumentOnConnectionDeleting;
                plotter.ConnectionAdded -= InstrumentOnConnectionAdded;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Represents the internal structured version of the instrument
        /// </summary>
        protected torneTec.Visualization.Instruments.Plotter.PlotterInstrument PlotterInstrument
        {
            // Null when the model is not a PlotterInstrument or has not been set.
            get { return Instrument as torneTec.Visualization.Instruments.Plotter.PlotterInstrument; }
        }

        #endregion

        #region Methods to implement by subclasses

        /// <summary>
        /// Called when a connection of a signal is deleting
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="connectionObject">The signal whose connection is deleting</param>
        /// <param name="propertyName">The property name of the signal getting deleted</param>
        /// <param name="variable">The variable that gets deleted</param>
        protected abstract void InstrumentOnConnectionDeleting(object sender, object connectionObject,
            string propertyName, object variable);

        /// <summary>
        /// Called when a signal connection is added
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="connectionObject">The signal for which a connection gets added</param>
        /// <param name="propertyName">The name of the property, that opens the connection</param>
        /// <param name="variable">The variable that got added to the signal</param>
        protected abstract void InstrumentOnConnectionAdded(object sender, object connectionObject,
            string propertyName, object variable);

        /// <summary>
        /// Removes the specified signal from the measurement
        /// </summary>
        /// <param name="internalSignal">The signal to remove</param>
        protected void RemoveSignal(ISignal internalSignal)
        {
            // A null signal is ignored, and so is a signal whose measurement ID no longer resolves
            // to a measurement.
            if (internalSignal != null)
            {
                //Get the measurement of the signal
                IMeasurement measurement = MeasurementManager.GetMeasurementByID(internalSignal.MeasurementID);

                //Remove the signal
                measurement?.RemoveMeasurementSignal(internalSignal);
            }
        }

        #endregion
    }
}
