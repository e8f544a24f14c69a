// Stand-in for peldenor.dll's application context: the progress, message and error callbacks and the interrupt flag.
using System;
using System.Runtime.InteropServices;

namespace StandIn
{
    internal class Application
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressFn(int percent, [MarshalAs(UnmanagedType.LPStr)] string message);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MessageFn([MarshalAs(UnmanagedType.LPStr)] string message);

        private readonly IntPtr _progress;
        private readonly IntPtr _message;
        private readonly IntPtr _error;
        private volatile bool _interrupted;

        public Application(IntPtr progress, IntPtr message, IntPtr error)
        {
            _progress = progress;
            _message = message;
            _error = error;
        }

        public bool Interrupted => _interrupted;

        public void Interrupt()
        {
            _interrupted = true;
        }

        public void ResetInterrupt()
        {
            _interrupted = false;
        }

        public void Progress(int percent, string message)
        {
            Native.Call(_progress, typeof(ProgressFn), percent, message);
        }

        public void Message(string message)
        {
            Native.Call(_message, typeof(MessageFn), message);
        }

        public void Error(string message)
        {
            Native.Call(_error, typeof(MessageFn), message);
        }
    }
}
