using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Braberex.Utilities
{
    public static class WindowsUtility
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr window);

        /// <summary>
        /// Brings the host's main window to the front. A process without a main window, as under a
        /// console host, is left as it is.
        /// </summary>
        public static void WindowToForeground()
        {
            var window = Process.GetCurrentProcess().MainWindowHandle;
            if (window != IntPtr.Zero)
            {
                SetForegroundWindow(window);
            }
        }
    }
}
