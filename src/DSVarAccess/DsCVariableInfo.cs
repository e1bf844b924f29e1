using System;
using System.IO;
using System.Text;
using torneTec.Common.VariableAccessLib;

namespace torneTec.ModelDesk.PlotManager.DSVarAccess
{
    /// <summary>
    /// Describes a signal of a simulation measurement for the layouter's variable access: the signal's
    /// full path (unique name), the name shown in the instruments and the base trace path of the
    /// measurement (variable path) that resolves the signal.
    /// </summary>
    /// <remarks>
    /// A layout file stores one record per connected variable (see <see cref="Load"/> and <see cref="Save"/>):
    /// <c>int32</c> record version (1), then the strings <see cref="UniqueName"/>, <see cref="VariableName"/>
    /// and <see cref="VariablePath"/>, each as <c>int32</c> byte count and UTF-8 bytes. Integers are in the machine's byte order
    /// (little endian here), as <c>LayoutSerializer</c> reads the instrument's record count.
    /// </remarks>
    public class DsCVariableInfo : IVaVariableInfo
    {
        #region Fields

        /// <summary>
        /// The version of the record written by <see cref="Save"/>.
        /// </summary>
        private const int RecordVersion = 1;

        /// <summary>
        /// The largest string length accepted by <see cref="Load"/>, so that a damaged record fails early.
        /// </summary>
        private const int MaxStringLength = 65536;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an empty variable info, to be filled by <see cref="Load"/>.
        /// </summary>
        public DsCVariableInfo()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a variable info for the signal of <paramref name="variableInfoInput"/> in the
        /// measurement with the base trace path <paramref name="baseTracePath"/>.
        /// </summary>
        /// <param name="variableInfoInput">The variable whose unique name (signal full path) is kept.</param>
        /// <param name="baseTracePath">The base trace path of the measurement that holds the signal.</param>
        /// <param name="variableName">The name of the variable shown in the instruments.</param>
        public DsCVariableInfo(IVaVariableInfo variableInfoInput, string baseTracePath, string variableName)
            : this(variableInfoInput.UniqueName, variableName, baseTracePath)
        {
        }

        /// <summary>
        /// Initializes a variable info from its parts.
        /// </summary>
        /// <param name="uniqueName">The full path of the signal in its measurement.</param>
        /// <param name="variableName">The name of the variable shown in the instruments.</param>
        /// <param name="variablePath">The base trace path of the measurement that holds the signal.</param>
        public DsCVariableInfo(string uniqueName, string variableName, string variablePath)
        {
            UniqueName = uniqueName ?? string.Empty;
            VariableName = variableName ?? string.Empty;
            VariablePath = variablePath ?? string.Empty;
        }

        #endregion

        #region IVaVariableInfo Members

        /// <summary>
        /// Gets the full path of the signal in its measurement.
        /// </summary>
        public string UniqueName { get; private set; }

        /// <summary>
        /// Gets the name of the variable shown in the instruments ("measurement : signal path").
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the base trace path of the measurement that holds the signal.
        /// </summary>
        public string VariablePath { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads one variable record from the current position of <paramref name="stream"/> and leaves
        /// the position behind the record.
        /// </summary>
        /// <param name="stream">The stream of an instrument of a layout file.</param>
        /// <exception cref="InvalidDataException">The record has an unknown version or is truncated.</exception>
        public void Load(Stream stream)
        {
            int version = ReadInt32(stream);
            if (version != RecordVersion)
            {
                throw new InvalidDataException("Unknown variable record version " + version + ".");
            }

            UniqueName = ReadString(stream);
            VariableName = ReadString(stream);
            VariablePath = ReadString(stream);
        }

        /// <summary>
        /// Writes this variable as one record at the current position of <paramref name="stream"/>.
        /// </summary>
        /// <param name="stream">The stream of an instrument of a layout file.</param>
        public void Save(Stream stream)
        {
            WriteInt32(stream, RecordVersion);
            WriteString(stream, UniqueName);
            WriteString(stream, VariableName);
            WriteString(stream, VariablePath);
        }

        private static int ReadInt32(Stream stream)
        {
            return BitConverter.ToInt32(ReadBytes(stream, 4), 0);
        }

        private static string ReadString(Stream stream)
        {
            int length = ReadInt32(stream);
            if (length < 0 || length > MaxStringLength)
            {
                throw new InvalidDataException("Invalid string length " + length + " in a variable record.");
            }

            return Encoding.UTF8.GetString(ReadBytes(stream, length));
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new InvalidDataException("The variable record ends early.");
                }
                offset += read;
            }

            return buffer;
        }

        private static void WriteInt32(Stream stream, int value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        private static void WriteString(Stream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteInt32(stream, bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        #endregion
    }
}
