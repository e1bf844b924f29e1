/*
 * Drives starting and stopping the simulation through the model manager and reports each outcome
 * to the message wrapper. After a successful transition it records start or stop timestamps on the
 * measurement manager, when one is set, and raises SimulationStateChanged. StartSimulation first
 * asks the model manager for an updated simulation model and starts only the model returned.
 * StopSimulation acts on the active model directly. Exceptions from either path are caught and
 * submitted as a failure message plus an internal-exception message, so callers get a bool result
 * instead of an exception.
 */
using System;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;

namespace torneTec.ModelDesk.PlotManager.Simulation
{
    public class SimulationController : ISimulationController, IDisposable
    {


        /// <summary>
        /// message (error bar) object 
        /// </summary>
        private IMessageWrapperExt messageWrapper;

        private IModelManager modelManager;

        private IMeasurementManager measurementManager;



        public SimulationController(IModelManager modelManager, IMessageWrapperExt messageWrapper)
        {

            this.modelManager = modelManager;
            this.messageWrapper = messageWrapper;

        }
        /// <summary>
        /// Null assignments are ignored, so once a measurement manager is set, only Dispose clears
        /// it. Until one is set, the timestamp steps are skipped.
        /// </summary>
        public IMeasurementManager MeasurementManager
        {
            get { return measurementManager; }
            set 
            {
                if (null != value)
                {
                    measurementManager = value;
                }
            }
        }

        #region ISimulationController Members

        public event SimulationStateChangedHandler SimulationStateChanged;

        public bool StartSimulation (IProgressBarProvider progressProvider)
        {
            bool didOperate = false;

            // update simulation model 
            // if something has been changed simutlation model will be updated, otherwise update will be skipped
            try
            {
                ISimulationModel updatedSimulationModel = modelManager.UpdateSimulationModel();

                // A null result leaves didOperate false, which leads to the start-failed message
                // below.
                if (null != updatedSimulationModel)
                {
                    // if active simulation model has been updated via UpdateSimulation model new 
                    // simulation model will be returned and can be used by PlotManager for simulation operations
                    didOperate = updatedSimulationModel.StartSimulation(progressProvider);
                }

                // Timestamps are written before the state event fires, so Started handlers already
                // see them.
                if (didOperate)
                {
                    // save timestamp for the state entered
                    if (null != measurementManager)
                    {
                        measurementManager.SetStartTimeStamps();
                    }
                    RaiseSimulationStateChanged(SimulationState.Started);
                    messageWrapper.Submit(new IDS_SIMULATION_START_SUCCEEDED(), DialogResultCode.Ok);
                }
                else
                {
                    messageWrapper.Submit(new IDS_SIMULATION_START_FAILED(), DialogResultCode.Ok);
                }
            }
            catch (Exception exception)
            {
                // didOperate is returned as it stood when the exception occurred. If
                // SetStartTimeStamps or an event handler throws after the model start returned
                // true, both failure messages are shown and the method still returns true.
                messageWrapper.Submit(new IDS_SIMULATION_START_FAILED(), DialogResultCode.Ok);
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().FullName, exception.Source, exception.Message), DialogResultCode.Ok);
            }

            return didOperate;
        }

        /// <summary>
        /// Stops the current simulation.
        /// </summary>
        /// <returns>True if stop could be initialized successfully.</returns>
        public bool StopSimulation ()
        {
            bool didOperate = false;
            try
            {
                // With no active model this dereference throws, and the catch block reports a stop
                // failure and returns false.
                didOperate = modelManager.ActiveSimulationModel.StopSimulation();

                if (didOperate)
                {
                    // save timestamp for the state entered
                    if (null != measurementManager)
                    {
                        measurementManager.SetStopTimeStamps();
                    }
                    RaiseSimulationStateChanged(SimulationState.Stopped);
                    messageWrapper.Submit(new IDS_SIMULATION_STOP_SUCCEEDED(), DialogResultCode.Ok);
                }
                else
                {
                    messageWrapper.Submit(new IDS_SIMULATION_STOP_FAILED(), DialogResultCode.Ok);
                }
            }
            catch (Exception exception)
            {
                messageWrapper.Submit(new IDS_SIMULATION_STOP_FAILED(), DialogResultCode.Ok);
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().FullName, exception.Source, exception.Message), DialogResultCode.Ok);
            }
            return didOperate;
        }



        /// <summary>
        /// Gets the status information about the measurement data transmission. 
        /// Is 'DataTransmissionState.NotRunning' if no measurement is running.
        /// </summary>
        public DataTransmissionState DataTransmissionState
        {
            get
            {
                // The null-conditional covers both a missing model manager, for example after
                // Dispose, and a missing active model.
                if (null != modelManager?.ActiveSimulationModel)
                {
                    return modelManager.ActiveSimulationModel.DataTransmissionState;
                }
                else
                {
                    return DataTransmissionState.NotRunning;
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only drops references. Subscribers to SimulationStateChanged stay attached.
        /// </summary>
        public void Dispose()
        {
            messageWrapper = null;
            modelManager = null;
            measurementManager = null;
        }

        #endregion


        #region private methods
        protected virtual void RaiseSimulationStateChanged(SimulationState state)
        {
            // Copying the delegate to a local first keeps a concurrent unsubscribe from leaving it
            // null between the check and the call.
            SimulationStateChangedHandler handler = SimulationStateChanged;
            handler?.Invoke(this, state);
        }

        #endregion
    }
}
