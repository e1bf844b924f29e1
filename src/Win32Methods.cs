namespace torneTec.ModelDesk.PlotManager
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class for dealing with some win32 functions.
    /// </summary>
    internal static class Win32Methods
    {
        #region Public functions

        #region Internal functions

        /// <summary>
        /// Sets the new parent of a window.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Opens an existing named event object.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern System.IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);
        #endregion

        #endregion
    }
}
