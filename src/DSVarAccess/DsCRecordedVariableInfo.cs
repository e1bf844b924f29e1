using torneTec.Common.VariableAccessLib;

namespace torneTec.ModelDesk.PlotManager.DSVarAccess
{
    /// <summary>
    /// Describes a signal of a recorded measurement (a capture) for the layouter's variable access. A
    /// recorded signal is found by its full path alone, so its variable path is always empty.
    /// </summary>
    public class DsCRecordedVariableInfo : IVaVariableInfo
    {
        #region Constructor

        /// <summary>
        /// Initializes a recorded variable info for the signal of <paramref name="variableInfoInput"/>.
        /// </summary>
        /// <param name="variableInfoInput">The variable whose unique name and variable name are kept.</param>
        public DsCRecordedVariableInfo(IVaVariableInfo variableInfoInput)
            : this(variableInfoInput.UniqueName, variableInfoInput.VariableName)
        {
        }

        /// <summary>
        /// Initializes a recorded variable info from its parts.
        /// </summary>
        /// <param name="uniqueName">The full path of the signal in the recorded measurement.</param>
        /// <param name="variableName">The name of the variable shown in the instruments.</param>
        public DsCRecordedVariableInfo(string uniqueName, string variableName)
        {
            UniqueName = uniqueName ?? string.Empty;
            VariableName = variableName ?? string.Empty;
        }

        #endregion

        #region IVaVariableInfo Members

        /// <summary>
        /// Gets the full path of the signal in the recorded measurement.
        /// </summary>
        public string UniqueName { get; }

        /// <summary>
        /// Gets the name of the variable shown in the instruments.
        /// </summary>
        public string VariableName { get; }

        /// <summary>
        /// Gets the variable path, which is empty for a recorded signal.
        /// </summary>
        public string VariablePath
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
