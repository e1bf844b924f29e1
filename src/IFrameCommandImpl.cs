using System.Drawing;
using torneTec.Common.FrameComponent;

namespace torneTec.ModelDesk.PlotManager
{
    /// <summary>
    /// Wraps a command of the frame and keeps the enabled and checked state that the component
    /// computes for it; the frame asks for the enabled state through the command's binding.
    /// </summary>
    internal class IFrameCommandImpl : IFrameCommand
    {
        private readonly IFrameCommand command;

        internal IFrameCommandImpl(IFrameCommand command)
        {
            this.command = command;
        }

        /// <summary>The identifier of the wrapped command.</summary>
        public string CommandID { get { return command.CommandID; } }

        /// <summary>Whether the command can be executed now.</summary>
        public bool Enabled { get; set; }

        /// <summary>Whether the command is shown checked.</summary>
        public bool Checked { get; set; }

        public string Caption { get { return command.Caption; } set { command.Caption = value; } }

        public string Tooltip { get { return command.Tooltip; } set { command.Tooltip = value; } }

        public string Description { get { return command.Description; } set { command.Description = value; } }

        public void AddIcon(Bitmap icon)
        {
            command.AddIcon(icon);
        }
    }
}
