/*
 * Wraps a measurement signal for the caller, copying its name and full path at construction and
 * adding the signal collector's path and name plus a Save flag that starts true.
 */
using System;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
    internal class SignalImpl : IDSSignal
    {
        private ISignal signal;

        public string FullPath { get; } = String.Empty;

        public string Name { get; } = String.Empty;

        public string SignalCollectorRTPath { get; } = String.Empty;

        public string SignalCollector { get; } = String.Empty;

        public bool Save { get; set; }

        internal ISignal EncapsulatedObject
        {
            get => signal;
        }

        /// <summary>
        /// With a null signal, Name and FullPath stay empty and EncapsulatedObject is null.
        /// </summary>
        public SignalImpl(ISignal signal, string signalCollectorRTPath, string signalCollector)
        {
            if (signal != null)
            {
                this.signal = signal;
                Name = signal.Name;
                FullPath = signal.FullPath;
            }

            SignalCollectorRTPath = signalCollectorRTPath;
            SignalCollector = signalCollector;
            Save = true;
        }
    }
}
