/*
 * Declares __crt_locale_data_public as a 16-byte, long-aligned native-layout struct.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __crt_locale_data_public
{
    private long data;
}
