/*
 * Declares _SECURITY_ATTRIBUTES as a 24-byte, long-aligned native-layout struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
    private long data;
}
