using System;
using System.Collections.Generic;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Instruments
{
    /// <summary>
    /// A collection for regular instruments.
    /// </summary>
    public class InstrumentCollection : List<IInstrument>, IInstrument
    {

        #region IInstrument Members

        /// <summary>
        /// Implements the method <see cref="IInstrument.SetPosition"/>.
        /// </summary>
        public virtual void SetPosition(System.Drawing.Rectangle position)
        {
        }

        /// <summary>
        /// Implements the method <see cref="IInstrument.Delete"/>.
        /// </summary>
        public void Delete()
        {
            // Forwards the call to every child in list order; nested collections forward
            // recursively.
            foreach (IInstrument instrument in this)
            {
                instrument.Delete();
            }
        }

        /// <summary>
        /// Implements the method <see cref="IInstrument.MeasurementStart"/>.
        /// </summary>
        public void MeasurementStart()
        {
            foreach (IInstrument instrument in this)
            {
                instrument.MeasurementStart();
            }
        }

        /// <summary>
        /// Implements the method <see cref="IInstrument.MeasurementCompleted"/>.
        /// </summary>
        public void MeasurementCompleted()
        {
            foreach (IInstrument instrument in this)
            {
                instrument.MeasurementCompleted();
            }
        }

        /// <summary>
        /// Implements the method <see cref="IInstrument.ContainsSignal"/>.
        /// </summary>
        public bool ContainsSignal(ISignal signal)
        {
            // Builds the complete aggregated signal list before searching it.
            return ConnectedSignals.Contains(signal);
        }

        /// <summary>
        /// Implements the method <see cref="IInstrument.ConnectedSignals"/>.
        /// </summary>
        public System.Collections.Generic.ICollection<ISignal> ConnectedSignals
        {
            get
            {
                System.Collections.Generic.ICollection<ISignal> list =
                    new System.Collections.ObjectModel.Collection<ISignal>();
                // Signals are concatenated without removing duplicates, in child order.
                foreach (IInstrument instrument in this)
                {
                    foreach (ISignal signal in instrument.ConnectedSignals)
                    {
                        list.Add(signal);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Sets or gets whether the grid is visible.
        /// </summary>
        public bool GridVisible
        {
            get
            {
                // True only if every child shows its grid; an empty collection reports true.
                bool visible = true;
                foreach (IInstrument instrument in this)
                {
                    visible &= instrument.GridVisible;
                }

                return visible;
            }

            set
            {
                foreach (IInstrument instrument in this)
                {
                    instrument.GridVisible = value;
                }
            }
        }

        #endregion
                
        /// <summary>
        /// Returns a collection of all instruments of the specified type.
        /// </summary>
        /// <typeparam name="T">The instrument type</typeparam>
        /// <returns>A collection of all instruments of the specified type.</returns>
        public global::System.Collections.Generic.IList<T> GetInstruments<T>()
            where T : class
        {
            IList<T> instruments = new List<T>();
            foreach (IInstrument instrument in this)
            {
                // A nested collection that itself matches T is added, and its own matching members
                // are added too.
                if(instrument is T)
                {
                    instruments.Add(instrument as T);
                }

                // Recurses into nested collections, so matches at any depth are returned, in
                // depth-first order.
                if (instrument is InstrumentCollection)
                {
                    IList<T> collectionInstruments =
                        (instrument as InstrumentCollection).GetInstruments<T>();
                    (instruments as List<T>).AddRange(collectionInstruments);
                }
            }
            return instruments;
        }
    }
}
