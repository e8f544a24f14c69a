/*
 * Declares __std_type_info_data as a 16-byte native-layout struct flagged UnsafeValueType.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct __std_type_info_data
{
    private long data;
}
