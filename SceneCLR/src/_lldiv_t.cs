/*
 * Declares _lldiv_t as a 16-byte native-layout struct, room for two longs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _lldiv_t
{
    private long data;
}
