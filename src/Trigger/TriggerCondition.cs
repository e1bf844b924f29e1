/*
 * Holds the settings of one trigger rule and raises OnTriggerRuleChanged when a setter accepts a
 * value. It also keeps the trigger signal registered with the measurement that owns it, found
 * through the measurement manager by the signal's MeasurementID, but only while the condition type
 * is Signal. Switching Time to Signal registers the current signal, switching Signal to Time
 * unregisters it, and replacing the signal under Signal swaps the registrations.
 */
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Trigger
{
    public class TriggerCondition : ITriggerCondition
    {
        private ISignal selectedSignal;
        private ITriggerOperandItem triggerOperandItem;
        private double delay;
        private double startValue;
        private double stopTimeLimit;
        private ConditionType conditionType;
        private IMeasurementManager measurementManager;

        /// <summary>
        /// Only stores the values: the signal is not registered with its measurement here, even
        /// when conditionType is Signal, so only later changes touch the measurement.
        /// </summary>
        public TriggerCondition(ISignal selectedSignal, ITriggerOperandItem triggerOperandItem, double delay, double startValue, double stopTimeLimit, ConditionType conditionType, IMeasurementManager measurementManager)
        {
            this.selectedSignal = selectedSignal;
            this.triggerOperandItem = triggerOperandItem;
            this.delay = delay;
            this.startValue = startValue;
            this.stopTimeLimit = stopTimeLimit;
            this.conditionType = conditionType;
            this.measurementManager = measurementManager;
        }

        public ISignal TriggerSignal
        {
            get { return selectedSignal; }
            set
            {
                // A null signal, or the same instance again, is ignored and raises no event;
                // otherwise the measurement registrations are swapped before the field changes.
                if (CheckTriggerSignalChanged(value))
                {
                    selectedSignal = value;
                    RaiseTriggerRuleChangedEvent();
                }
            }
        }

        public ITriggerOperandItem TriggerOperandItem
        {
            get { return triggerOperandItem; }
            set
            {
                // A null operand item is silently ignored, keeping the old one, and no event is
                // raised.
                if (value != null)
                {
                    triggerOperandItem = value;
                    RaiseTriggerRuleChangedEvent();
                }
            }
        }

        public double DelayValue
        {
            get { return delay; }
            set
            {
                // No range check, and the event fires on every set, even when the value is
                // unchanged; SignalValue and TimeLimit behave the same way.
                delay = value;
                RaiseTriggerRuleChangedEvent();
            }
        }

        public double SignalValue
        {
            get { return startValue; }
            set
            {
                startValue = value;
                RaiseTriggerRuleChangedEvent();
            }
        }

        public double TimeLimit
        {
            get { return stopTimeLimit; }
            set
            {
                stopTimeLimit = value;
                RaiseTriggerRuleChangedEvent();
            }
        }

        public ConditionType ConditionType
        {
            get
            {
                return conditionType;
            }
            set
            {
                // The check compares against the old conditionType, so it must run before the
                // assignment. For example, Signal to Time removes the signal from its measurement;
                // setting the same type changes no registration but still raises the event.
                CheckConditionTypeChanged(value);
                conditionType = value;
                RaiseTriggerRuleChangedEvent();
            }
        }

        public event TriggerConditionEventHandler OnTriggerRuleChanged;

        private void RaiseTriggerRuleChangedEvent()
        {
            // With no subscribers this is a no-op; the handler gets no arguments, so subscribers
            // read the new state back from the condition.
            OnTriggerRuleChanged?.Invoke();
        }

        private bool CheckTriggerSignalChanged(ISignal newTriggerSignal)
        {
            if (newTriggerSignal != null && newTriggerSignal != selectedSignal)
            {
                // The new signal is added before the old one is removed. Only a signal condition has
                // its signal registered; a time condition registers it when it becomes one.
                if (conditionType == ConditionType.Signal)
                {
                    AddTriggerSignalToMeasurement(newTriggerSignal);
                    // When no signal was selected before, selectedSignal is null and the removal
                    // returns at its null check.
                    RemoveTriggerSignalFromMeasurement(selectedSignal);
                }
                return true;
            }
            return false;
        }

        private void CheckConditionTypeChanged(ConditionType newConditionType)
        {
            if (conditionType == ConditionType.Time && newConditionType == ConditionType.Signal)
            {
                AddTriggerSignalToMeasurement(TriggerSignal);
            }
            else if (conditionType == ConditionType.Signal && newConditionType == ConditionType.Time)
            {
                RemoveTriggerSignalFromMeasurement(TriggerSignal);
            }
        }

        private void AddTriggerSignalToMeasurement(ISignal triggerSignal)
        {
            if (triggerSignal != null)
            {
                // A null measurement manager or an unknown MeasurementID makes the add end without
                // error or event.
                var measurement = measurementManager?.GetMeasurementByID(triggerSignal.MeasurementID);
                measurement?.GetValueStore(triggerSignal);
                if (measurement == null)
                {
                    return;
                }
                measurement.AddTriggerSignal(triggerSignal);
            }
        }

        private void RemoveTriggerSignalFromMeasurement(ISignal triggerSignal)
        {
            if (triggerSignal != null)
            {
                // As with adding, a missing manager or measurement makes the removal a silent
                // no-op.
                var measurement = measurementManager?.GetMeasurementByID(triggerSignal.MeasurementID);
                if (measurement == null)
                {
                    return;
                }
                measurement.RemoveTriggerSignal(triggerSignal);
            }
        }
    }
}
