/*
 * Declares STR_SceneFileLoader as an opaque 16-byte, long-aligned native-layout struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct STR_SceneFileLoader
{
    private long data;
}
