/*
 * Pairs a trigger operand with its display text. ToString returns that text, so a combo box lists
 * the item by it, while TriggerTerm reads or replaces the operand without changing the text.
 */
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Trigger
{
    public class TriggerOperandItem : ITriggerOperandItem
    {
        TriggerOperand m_TriggerOperand;
        string m_ComboBoxString;

        public TriggerOperandItem(TriggerOperand triggerOperand, string comboBoxString)
        {
            m_ComboBoxString = comboBoxString;
            m_TriggerOperand = triggerOperand;
        }

        public override string ToString()
        {
            return m_ComboBoxString;
        }

        public TriggerOperand TriggerTerm 
        { 
            get
            {
                return m_TriggerOperand;
            }
            set
            {
                m_TriggerOperand = value;
            }
        }
    }
}
