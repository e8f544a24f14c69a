// Stand-in for the native C++ runtime functions that SceneCLR's module calls: the native delete
// of a block and the copy and destroy of a 16-byte std::exception_ptr.
using System;
using System.Runtime.InteropServices;

public static unsafe class Module1
{
    public static void bys(void* block)
    {
        if (block != null)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    public static void __ExceptionPtrCopy(void* target, void* source)
    {
        Buffer.MemoryCopy(source, target, 16, 16);
    }

    public static void __ExceptionPtrDestroy(void* target)
    {
        for (int i = 0; i < 16; i++)
        {
            ((byte*)target)[i] = 0;
        }
    }
}
