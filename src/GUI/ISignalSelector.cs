using System;
using torneTec.Common.FrameComponent;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    /// <summary>
    /// The Signal Selector tool window as the component uses it: a tab per measurement. Its view
    /// (<see cref="SignalSelectorView"/>) is WPF and is created only on a host with WPF.
    /// </summary>
    public interface ISignalSelector : IToolWindow, IDisposable
    {
        /// <summary>Adds the tab of the given measurement.</summary>
        void New(IMeasurement measurement);

        /// <summary>Removes the tab of the given measurement.</summary>
        void Remove(IMeasurement measurement);

        /// <summary>Whether signals can be chosen (not while plotting).</summary>
        bool IsEnabled { get; set; }
    }
}
