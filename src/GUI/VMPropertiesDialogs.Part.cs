using System.Windows.Input;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.GUI
{
    public partial class VMLayoutConfigurationPropertiesDialog
    {
        /// <summary>Only every n-th value is recorded.</summary>
        private long downsampling;
        /// <summary>The number of values kept per signal.</summary>
        private long signalBufferSize;
        /// <summary>The sampling period of the model in seconds.</summary>
        private double samplingRate;
        /// <summary>The physical memory of the computer in MiB.</summary>
        private ulong availableMemoryMebiByte;
        /// <summary>The number of signals connected to the plotters.</summary>
        private int connectedSignals;
        /// <summary>The memory that the recorded signals take in MiB.</summary>
        private double memoryMebiByte;
        /// <summary>Resets the downsampling to its default.</summary>
        private ICommand resetDownsamplingToDefaultCommand;
        /// <summary>Resets the signal buffer size to its default.</summary>
        private ICommand resetSignalBufferSizeToDefaultCommand;
    }

    public partial class VMPropertiesDialog
    {
        /// <summary>The name of the kind of file shown in the dialog.</summary>
        private string displayName;
        /// <summary>The kind of file (layout, start or stop trigger).</summary>
        private FileTypes fileType;
    }
}
