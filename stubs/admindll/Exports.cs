// Stand-in for admindll.dll, the printer-admin interpreter: its four entry points, reached through libadmindll.so.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace StandIn
{
    /// <summary>
    /// Hands the native loader a function for each entry point the admin wrapper imports.
    /// </summary>
    public static class Exports
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int AdminMainFn(int argc, IntPtr argv);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void StringCallFn(IntPtr input, IntPtr result, int length);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void AdminExitFn();

        private static readonly List<Delegate> Kept = new List<Delegate>();
        private static readonly Interpreter Admin = new Interpreter();

        public static IntPtr Resolve(string name)
        {
            switch (name)
            {
                case "adminMain":
                    return Keep(new AdminMainFn((argc, argv) =>
                    {
                        var args = new string[argc];
                        for (var i = 0; i < argc; i++)
                        {
                            args[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(argv, i * IntPtr.Size));
                        }
                        return Admin.Main(args);
                    }));
                case "doAdminCmd":
                    return Keep(new StringCallFn((cmd, result, length) =>
                        WriteString(result, length, Admin.Evaluate(Marshal.PtrToStringUni(cmd)))));
                case "getAdminString":
                    return Keep(new StringCallFn((varName, result, length) =>
                        WriteString(result, length, Admin.Get(Marshal.PtrToStringUni(varName)))));
                case "adminExit":
                    return Keep(new AdminExitFn(Admin.Exit));
                default:
                    return IntPtr.Zero;
            }
        }

        private static IntPtr Keep(Delegate function)
        {
            Kept.Add(function);
            return Marshal.GetFunctionPointerForDelegate(function);
        }

        /// <summary>
        /// Writes at most length - 1 characters and the terminating zero into the caller's buffer.
        /// </summary>
        private static void WriteString(IntPtr buffer, int length, string value)
        {
            if (buffer == IntPtr.Zero || length <= 0)
            {
                return;
            }
            var chars = (value ?? "").ToCharArray(0, Math.Min((value ?? "").Length, length - 1));
            Marshal.Copy(chars, 0, buffer, chars.Length);
            Marshal.WriteInt16(buffer, chars.Length * 2, 0);
        }
    }
}
