namespace torneTec.ModelDesk.PlotManager.Utils
{
    using System.Collections.Generic;
    using torneTec.ModelDesk.PlotManagerInterfaces;

    /// <summary>
    /// All ISignals are compared based on FullPath property of an ISignal
    /// </summary>
    public class SignalEqualityComparer : IEqualityComparer<ISignal>
    {
        /// <summary>
        /// Ordinal, case-sensitive comparison of FullPath; either argument or its FullPath being
        /// null makes this throw.
        /// </summary>
        public bool Equals(ISignal x, ISignal y)
        {
            if (string.CompareOrdinal(x.FullPath, y.FullPath) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must agree with Equals: equal FullPath strings give equal hash codes.
        /// </summary>
        public int GetHashCode(ISignal obj)
        {
            // FullPath is sufficiently unique to be used for hash code generation.
            return obj.FullPath.GetHashCode();
        }
    }
}
