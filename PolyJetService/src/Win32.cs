using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace PolyJetService
{
    /// <summary>
    /// Wrapper class for the native Win32 API functions used to manipulate Windows console windows.
    /// </summary>
    internal static class Win32
    {

        #region Native Constant Definitions

        /// <summary>
        /// The name of the module containing the native Win32 console management API functions that we are calling.
        /// </summary>
        internal const string Kernel32 = "kernel32.dll";

        /// <summary>
        /// The name of the module containing the native Win32 window management API functions that we are calling.
        /// </summary>
        internal const string User32 = "user32.dll";

        #endregion


        #region Native Datatype Enumerations

        /// <summary>
        /// Flags indicating how subsequent calls to the ShowWindow function will determine the visibility state of a specific window.
        /// </summary>
        [Flags]
        public enum ShowCommand : uint
        {
            /// <summary>
            /// SW_HIDE is the only value this program passes. It hides the console for /silent and
            /// when the process is not user interactive.
            /// </summary>
            SW_HIDE             = 0x0,  // Hide the window and activates another window.

            /// <summary>
            /// SW_SHOWNORMAL and SW_NORMAL share the value 0x1, so either name sends the same
            /// command to ShowWindow.
            /// </summary>
            SW_SHOWNORMAL       = 0x1,  // Activates and displays a window. If the window is minimized
                                        // or maximized, the system restores it to its original size and
                                        // position. An application should specify this flag when displaying
                                        // the window for the first time.

            SW_NORMAL           = 0x1,  // Same as SW_SHOWNORMAL.

            /// <summary>
            /// The values are consecutive integers, not separate bits. Combining them with OR would
            /// produce a different command, not a mix of two.
            /// </summary>
            SW_SHOWMINIMIZED    = 0x2,  // Activates the window and displays it as a minimized window.

            SW_SHOWMAXIMIZED    = 0x3,  // Activates the window and displays it as a maximized window.

            /// <summary>
            /// SW_MAXIMIZE shares 0x3 with SW_SHOWMAXIMIZED, so passing either name has the same
            /// effect.
            /// </summary>
            SW_MAXIMIZE         = 0x3,  // Maximizes the specified window.

            /// <summary>
            /// The values from 0x4 to 0xA follow in order. SW_MAX is set equal to SW_SHOWDEFAULT,
            /// the highest value in this enumeration.
            /// </summary>
            SW_SHOWNOACTIVATE   = 0x4,  // Displays a window in its most recent size and position. This value
                                        // is similar to SW_SHOWNORMAL, except that the window is not
                                        // activated.

            SW_SHOW             = 0x5,  // Activates the window and displays it in its current size and position.

            /// <summary>
            /// The underlying type is uint to match the native parameter passed through ShowWindow.
            /// </summary>
            SW_MINIMIZE         = 0x6,  // Minimizes the specified window and activates the next top-level
                                        // window in the Z order.

            SW_SHOWMINNOACTIVE  = 0x7,  // Displays the window as a minimized window. This value is similar to
                                        // SW_SHOWMINIMIZED, except the window is not activated.

            SW_SHOWNA           = 0x8,  // Displays the window in its current size and position. This value is
                                        // similar to SW_SHOW, except that the window is not activated.

            SW_RESTORE          = 0x9,  // Activates and displays the window. If the window is minimized or
                                        // maximized, the system restores it to its original size and position.
                                        // An application should specify this flag when restoring a minimized window.

            SW_SHOWDEFAULT      = 0xA,  // Sets the show state based on the SW_* value specified in the
                                        // STARTUPINFO structure passed to the CreateProcess function by the
                                        // program that started the application.

            SW_MAX              = 0xA

        }

        #endregion


        #region Native Function Prototype Definitions

        /// <summary>
        /// Retrieves the window handle used by the console associated with the calling process.
        /// </summary>
        /// <returns>
        /// The return value is a handle to the console window. If the function fails, the return value is
        /// NULL. To get extended error information, call GetLastError.
        /// </returns>
        [DllImport(Kernel32, EntryPoint = "GetConsoleWindow")]
        public static extern IntPtr GetConsoleWindow();

        /// <summary>
        /// Sets the specified window's show state.
        /// </summary>
        /// <param name="hWnd">
        /// A handle to the window.
        /// </param>
        /// <param name="showCommand">
        /// Controls how the window is to be shown. This parameter is ignored the first time an
        /// application calls ShowWindow, if the program that launched the application provides a
        /// STARTUPINFO structure. Otherwise, the first time ShowWindow is called, the value should be
        /// the value obtained by the WinMain function in its nCmdShow parameter. In subsequent calls,
        /// this parameter can be one of the ShowCommand enumeration values.
        /// </param>
        /// <returns>
        /// If the window was previously visible, the return value is nonzero.
        /// If the window was previously hidden, the return value is zero.
        /// </returns>
        [DllImport(User32, EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(IntPtr hWnd, ShowCommand showCommand);

        #endregion
    }
}
