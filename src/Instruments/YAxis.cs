/*
 * Holds one Y axis's signals in a list created by the constructor and handed out directly, so
 * callers change it in place.
 */
namespace torneTec.ModelDesk.PlotManager.Instruments
{
    using System.Collections.Generic;
    using torneTec.ModelDesk.PlotManagerInterfaces;

    public class YAxis
    {
        private List<ISignal> m_signalList = null;

        public YAxis()
        {
            m_signalList = new List<ISignal>();
        }

        public List<ISignal> SignalList
        {
            get { return m_signalList; }
        }
    }
}
