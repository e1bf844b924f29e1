/*
 * Holds a two-part dimension whose product is its total size; both parts start at zero.
 */
namespace torneTec.ModelDesk.PlotManager
{
    internal class VariableDimension
    {
        public VariableDimension()
        {
            Dim1 = 0;
            Dim2 = 0;
        }

        internal bool IsValid
        {
            get
            {
                // Valid only when the product is positive: 3×4 gives 12 and is valid, while 0×5
                // gives 0 and is not.
                return CombinedDim > 0;
            }
        }

        internal int Dim1
        {
            get;
            set;
        }

        internal int Dim2
        {
            get;
            set;
        }

        internal int CombinedDim
        {
            get
            {
                return Dim1 * Dim2;
            }
        }
    }
}
