/*
 * A placeholder simulation model of type Default that never runs anything. Every start, stop, load
 * and preparation call returns false, Uninitialize returns true, and each state property reports a
 * fixed idle value. The model keeps the message wrapper, measurement manager and trigger manager
 * it was given, and exposes them through properties. PathToModel and FullPath read and write the
 * same path string, and Name is derived from that string. Members are virtual so a subclass can
 * replace them; Dispose drops the held references and the two Raise helpers notify event
 * subscribers.
 */
using System;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using System.IO;

namespace torneTec.ModelDesk.PlotManager.Model
{
    /// <summary>
    /// Default implementation of ISimulationModel that simulates nothing.
    /// </summary>
    public class DefaultModel : ISimulationModel
    {
        private IMeasurementManager measurementManager;

        private IMessageWrapperExt messageWrapper;

        /// <summary>
        /// Shared backing store for both PathToModel and FullPath; it starts empty, so Name is
        /// empty until a path is assigned.
        /// </summary>
        private string pathToModel = string.Empty;

        private ITriggerManager triggerManager;

        public DefaultModel(IMessageWrapperExt messageWrapper, IMeasurementManager measurementManager, ITriggerManager triggerManager)
        {
            this.messageWrapper = messageWrapper;
            this.measurementManager = measurementManager;
            this.triggerManager = triggerManager;
        }

        protected IMessageWrapperExt MessageWrapper
        {
            get => messageWrapper;
            set => messageWrapper = value;
        }

        public IMeasurementManager MeasurementManager
        {
            get => measurementManager;
            set => measurementManager = value;
        }

        protected ITriggerManager TriggerManager
        {
            get => triggerManager;
            set => triggerManager = value;
        }

        protected string PathToModel
        {
            get
            {
                return pathToModel;
            }
            set
            {
                pathToModel = value;
            }
        }

        public virtual string Name
        {
            get
            {
                // Strips both the directory and the extension, e.g. a FullPath of
                // "models/engine.slx" gives "engine"; a null path gives null.
                return Path.GetFileNameWithoutExtension(FullPath);
            }
        }

        public virtual string FullPath
        {
            get
            {
                return pathToModel;
            }
            set
            {
                pathToModel = value;
            }
        }

        public virtual SimulationModelType ModelType
        {
            get
            {
                return SimulationModelType.Default;
            }
        }

        /// <summary>
        /// Subscribers of this class are only called through RaiseSimulationStateChanged.
        /// </summary>
        public virtual event SimulationStateChangedHandler SimulationStateChanged;

        /// <summary>
        /// The progress provider is not used, and no simulation is ever started by this model.
        /// </summary>
        public virtual bool StartSimulation(IProgressBarProvider progressProvider)
        {
            return false;
        }

        public virtual bool StopSimulation()
        {
            return false;
        }

        #region IDataAcquisition Members
        /// <summary>
        /// Fixed value; this model never reports data transmission as initialized.
        /// </summary>
        public virtual DataTransmissionState DataTransmissionState
        {
            get
            {
                return DataTransmissionState.NotInitialized;
            }
        }

        #endregion

        protected virtual SimulationState SimulationState
        {
            get
            {
                return SimulationState.Uninitialized;
            }
        }

        public virtual event DataAcquisitionErrorHandler DataAcquisitionError;

        /// <summary>
        /// Acquisition is never started here, which matches DataAcquisitionState always reporting
        /// Stopped.
        /// </summary>
        public virtual bool StartDataAcquisition()
        {
            return false;
        }

        public virtual bool StopDataAcquisition()
        {
            return false;
        }

        public virtual DataAcquisitionState DataAcquisitionState
        {
            get
            {
                return DataAcquisitionState.Stopped;
            }
        }

        /// <summary>
        /// Standard dispose pattern: managed cleanup runs through Dispose(true), and finalization
        /// is suppressed because no further cleanup is left.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only clears references, so calling it more than once is harmless; event subscribers are
        /// not removed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.measurementManager = null;
                this.messageWrapper = null;
                this.triggerManager = null;
            }
        }

        protected virtual bool IsPreparedForVisualization()
        {
            return false;
        }

        protected virtual bool IsLoaded()
        {
            return false;
        }

        protected virtual bool Load()
        {
            return false;
        }

        protected virtual bool Unload()
        {
            return false;
        }

        /// <summary>
        /// Unlike the other lifecycle hooks this reports success, since there is nothing to undo.
        /// </summary>
        protected virtual bool Uninitialize()
        {
            return true;
        }

        protected virtual void RaiseSimulationStateChanged(SimulationState state)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a call on null.
            SimulationStateChangedHandler handler = SimulationStateChanged;
            if (handler != null)
            {
                handler(this, state);
            }
        }

        /// <summary>
        /// Not virtual, and it passes the caller's sender on rather than this model.
        /// </summary>
        protected void RaiseDataAcquisitionError(object sender, DataAcquisitionErrorType type)
        {
            DataAcquisitionErrorHandler handler = DataAcquisitionError;
            if (handler != null)
            {
                handler(sender, type);
            }
        }
    }
}
