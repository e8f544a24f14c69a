using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace AssemblyMapClient
{
    /// <summary>
    /// Wrapper class for the native Win32 API function used to hide the dummy server's console window.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// The name of the module containing the native Win32 window management API functions that we are calling.
        /// </summary>
        internal const string User32 = "user32.dll";

        /// <summary>
        /// How ShowWindow changes the visibility state of a window.
        /// </summary>
        public enum ShowCommand : uint
        {
            SW_HIDE = 0x0,  // Hide the window and activates another window.
        }

        /// <summary>
        /// Sets the specified window's show state.
        /// </summary>
        [DllImport(User32, EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowCommand showCommand);
    }
}
