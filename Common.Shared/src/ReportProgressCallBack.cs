/*
 * StdCall delegate that native code calls to report progress per algorithm type.
 */
using System.Runtime.InteropServices;

namespace Common.Shared
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void ReportProgressCallBack(int algoType, float progress);
}
