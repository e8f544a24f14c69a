/*
 * StdCall delegate that native code can call to poll for cancellation.
 */
using System.Runtime.InteropServices;

namespace Common.Shared
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate bool IsCanceledCallBack();
}
