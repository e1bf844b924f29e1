using System;
using System.ComponentModel;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    /// <summary>
    /// Abstract base class for all view model classes.
    /// </summary>
    public abstract class VMBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Event fired if a property of the viewmodel changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires property changed event with given property name.
        /// </summary>
        /// <param name="propertyName">Name of the modified property.</param>
        protected void FirePropertyChangedEvent(string propertyName)
        {
            // PropertyChanged is null while no handler is subscribed, so the event is raised only
            // when at least one listener exists.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Disposes this viewmodel, also suppresses the garbage collector.
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern. Derived view models release their references in
            // Dispose(bool) with disposing set to true.
            this.Dispose(true);
            // No finalizer has to run after an explicit Dispose, so the runtime is told to skip
            // it.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called if this viewmodel is disposed, could be overriden in derived classes.
        /// </summary>
        /// <param name="disposing">True, if the viewmodel should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // nothing
        }
    }
}
