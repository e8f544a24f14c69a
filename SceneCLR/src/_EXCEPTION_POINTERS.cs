/*
 * Declares _EXCEPTION_POINTERS as a 16-byte, long-aligned native-layout struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long data;
}
