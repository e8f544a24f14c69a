// Stand-in for the native helpers of the C++/CLI module around StudioDal (its <Module> functions).
using System;
using System.Runtime.InteropServices;

public static unsafe class Module1
{
    /// <summary>
    /// Frees a native character buffer.
    /// </summary>
    public static void cby(sbyte* buffer)
    {
        Marshal.FreeHGlobal((IntPtr)buffer);
    }
}
