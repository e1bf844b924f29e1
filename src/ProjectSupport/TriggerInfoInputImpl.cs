/*
 * Minimal trigger input that carries only a settable numeric value.
 */
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
    internal class TriggerInfoInputImpl : IDSTriggerInfoInput
    {
        public double Value { get; set; }
    }
}
