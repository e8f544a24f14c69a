/*
 * Declares opaque value types known only by byte size and alignment, marked NativeCppClass so that
 * managed code can hold or pass them without touching their contents. Types that share a size,
 * such as the six 32-byte blocks or the two 44-byte int blocks, stay distinct types, and moving
 * data between them takes a pointer cast.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The sizes in this run, 35 to 44 bytes, are mostly not multiples of the long field's 8 bytes. The
/// declared Size, not the field, sets the byte count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock35
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock36
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock37
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock38
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock39
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock40
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock41
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock42
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock43
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock44
{
    private long data;
}

/// <summary>
/// The run skips 45, 46 and 48, so only these listed sizes exist as types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 47)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock47
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock49
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock50
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock51
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock52
{
    private long data;
}

/// <summary>
/// The largest blocks here, 102 and 105 bytes, are each still backed by one long field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 102)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock102
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 105)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock105
{
    private long data;
}

/// <summary>
/// OpaqueBlock32A through 32F are identical 32-byte long-aligned layouts without UnsafeValueType,
/// told apart only by name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32A
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32B
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32C
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32D
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32E
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct OpaqueBlock32F
{
    private long data;
}

/// <summary>
/// The Int blocks use an int field, so they have 4-byte alignment. Their sizes, such as 20 (five
/// ints) or 52 (thirteen ints), are multiples of 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct IntBlock20A
{
    private int data;
}

/// <summary>
/// IntBlock44 and IntBlock44B have the same 44-byte layout but are separate types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct IntBlock44
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct IntBlock20B
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct IntBlock28
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct IntBlock36
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
internal struct IntBlock44B
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
internal struct IntBlock52
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct IntBlock12
{
    private int data;
}
