/*
 * Declares P/Invoke entry points for finding the process's console window and changing how that
 * window is shown.
 */
namespace ZaldeRio
{
    internal static class Win32
    {
        #region Constants

        internal const string Kernel32 = "kernel32.dll";
        internal const string User32 = "user32.dll";

        #endregion

        #region User32.dll

        /// <summary>
        /// Returns the handle of the console window, or IntPtr.Zero when the process has no
        /// console.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(Kernel32, EntryPoint = "GetConsoleWindow")]
        public static extern System.IntPtr GetConsoleWindow();

        [System.Runtime.InteropServices.DllImport(User32, EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(System.IntPtr hWnd, ShowCommand showCommand);

        /// <summary>
        /// The values follow the Win32 SW_ constants; SW_NORMAL, SW_MAXIMIZE and SW_MAX are other
        /// names for 1, 3 and 10, so those numbers each have two names.
        /// </summary>
        [System.Flags]
        public enum ShowCommand : uint
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = SW_SHOWNORMAL,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = SW_SHOWMAXIMIZED,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_MAX = SW_SHOWDEFAULT
        }

        #endregion
    }
}
