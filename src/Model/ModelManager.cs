/*
 * Chooses which of three simulation models is active. On each UpdateSimulationModel call, the
 * models are rebuilt if the active one has no measurement manager or no simulation measurements.
 * The rebuild creates a Simulink, a realtime and a default model that all share the same message
 * wrapper, measurement manager and trigger manager. The manager then selects the model that
 * matches the parametrization adapter's active model type and passes it back to the adapter. The
 * measurement and trigger managers are write-only inputs that are captured when the models are
 * built, so values set later only reach models built afterwards.
 */
using System;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Model
{
    /// <summary>
    /// Provides functionality to create simulation models and to determine which simulation model is used for the plottig.
    /// </summary>
    public partial class ModelManager : IModelManager
    {
        /// <summary>
        /// The model last chosen by UpdateSimulationModel; null until a rebuild succeeds.
        /// </summary>
        private ISimulationModel activeModel;
        private IMeasurementManager measurementManager;
        private IMessageWrapperExt messageWrapper;
        private IMDLDParametrizationAdapter parametrizationAdapter;
        private ISimulationModelSimulink simulinkModel;
        private ISimulationModel defaultModel;
        private ITriggerManager triggerManager;

        public ModelManager(IMessageWrapperExt messageWrapper, IMDLDParametrizationAdapter parametrizationAdapter)
        {
            this.messageWrapper = messageWrapper;
            this.parametrizationAdapter = parametrizationAdapter;
        }

        /// <summary>
        /// Returns the active simulation model.
        /// </summary>
        public ISimulationModel ActiveSimulationModel
        {
            get => activeModel;
        }

        public IMeasurementManager MeasurementManager
        {
            set => measurementManager = value;
        }

        public ITriggerManager TriggerManager
        {
            set => triggerManager = value;
        }

        /// <summary>
        /// Releases every reference by setting it to null, the three models included.
        /// </summary>
        public void Dispose()
        {
            parametrizationAdapter = null;
            messageWrapper = null;
            measurementManager = null;
            simulinkModel = null;
            activeModel = null;
            hardwareModel = null;
            defaultModel = null;
        }

        /// <summary>
        /// Sets the appropriate simulation model depending on the settings in the current
        /// MAPort configuration. Creates a new simulation model if nescessary.
        /// </summary>
        public ISimulationModel UpdateSimulationModel()
        {
            // The null-conditional also covers a missing active model, so the first call always
            // builds the models. A rebuild replaces all three models and resets the active model
            // to the default one.
            if (activeModel?.MeasurementManager == null || activeModel.MeasurementManager.SimulationMeasurements.Count == 0)
            {
                // If construction throws, the error is shown and activeModel may stay null; no
                // model is then available.
                InitializeModels();
            }
            if (activeModel == null)
            {
                return null;
            }
            // A switch happens only when the types differ, e.g. an active Default model with the
            // adapter reporting Simulink makes simulinkModel active. Any type other than Realtime
            // or Simulink selects the default model.
            if (activeModel.ModelType != parametrizationAdapter.ActiveSimulationModelType)
            {
                switch (parametrizationAdapter.ActiveSimulationModelType)
                {
                    case SimulationModelType.Realtime:
                        {
                            activeModel = hardwareModel;
                            break;
                        }
                    case SimulationModelType.Simulink:
                        {
                            activeModel = simulinkModel;
                            break;
                        }
                    default:
                        {
                            activeModel = defaultModel;
                            break;
                        }
                }
            }
            // The adapter is told about the model on every call, even when the selection did not
            // change.
            parametrizationAdapter.UpdateSimulationModel(activeModel);
            return activeModel;
        }

        /// <summary>
        /// If a constructor throws, the models after it in this sequence are not replaced, and
        /// activeModel keeps its previous value.
        /// </summary>
        private void InitializeModels()
        {
            try
            {
                simulinkModel = new SimulinkModel(messageWrapper, measurementManager, triggerManager, parametrizationAdapter);
                hardwareModel = new RealtimeModel(messageWrapper, measurementManager, triggerManager);
                defaultModel = new DefaultModel(messageWrapper, measurementManager, triggerManager);

                activeModel = defaultModel;
            }
            catch (Exception exception)
            {
                // The exception's type name, source and message are shown to the user with an OK
                // answer, and the exception is not rethrown.
                messageWrapper.Submit(new IDS_INTERNAL_EXCEPTION(exception.GetType().ToString(), exception.Source, exception.Message),
                                      DialogResultCode.OK);
            }
        }
    }
}
