/*
 * Declares fixed-size value types that let managed code hold native data by layout alone. Each one
 * carries NativeCppClass and a StructLayout whose Size sets the byte count. Its single private
 * field is never read here and mainly sets alignment: a long gives 8-byte alignment, and an int or
 * float gives 4-byte alignment. UnsafeValueType marks the types that the runtime treats as
 * possibly holding a buffer that can overrun.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Takes 64 bytes with 8-byte alignment; the nested EHParameters is a separate 32-byte type and
/// does not overlap it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
internal struct EHExceptionRecord
{
    private long data;

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [CLSCompliant(false)]
    [NativeCppClass]
    public struct EHParameters
    {
        private long data;
    }
}

/// <summary>
/// HDC__, HINSTANCE__ and HWND__ share one shape, a 4-byte int block, but remain distinct types, so
/// one cannot be passed where another is expected without a pointer cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HDC__
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HWND__
{
    private int data;
}

/// <summary>
/// ICLRRuntimeHost, ICorRuntimeHost and IUnknown are each 8 bytes with long alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICorRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private long data;
}

/// <summary>
/// The 64 bytes leave room for sixteen 4-byte values, although only one int is declared.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[UnsafeValueType]
internal struct MATRIX4x4
{
    private int data;
}

/// <summary>
/// The 16 bytes hold four 4-byte floats at float alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct QUATERNION
{
    private float data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct STR_Rect
{
    private int data;
}

/// <summary>
/// The vector sizes follow 4 bytes per component: VECTOR2 is 8 bytes, VECTOR3 is 12 and VECTOR4 is
/// 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct VECTOR2
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
[UnsafeValueType]
internal struct VECTOR3
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct VECTOR4
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _Collvec
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct _Ctypevec
{
    private long data;
}

/// <summary>
/// 44 bytes at 4-byte alignment is eleven int slots.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct _Cvtvec
{
    private int data;
}

/// <summary>
/// The 16-byte outer struct is long-aligned. Its four nested union types are each 4 bytes, declared
/// inside it but not placed in its storage.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DATA_DESCRIPTOR
{
    private long data;

    /// <summary>
    /// Explicit layout pins the int at offset 0 of a 4-byte block, the union shape in which every
    /// member starts at the same byte.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct EventDataUnionA
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct EventDataShortA
        {
            private short data;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct EventDataUnionB
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct EventDataShortB
        {
            private short data;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct EventDataUnionC
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct EventDataShortC
        {
            private short data;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct EventDataUnionD
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct EventDataShortD
        {
            private short data;
        }
    }
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DESCRIPTOR
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _GUID
{
    private int data;
}

/// <summary>
/// Same 64-byte size as MATRIX4x4, but it is a separate type with its own nested explicit-layout
/// union of equal size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[UnsafeValueType]
internal struct _MATRIX4x4
{
    private int data;

    [StructLayout(LayoutKind.Explicit, Size = 64)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct MatrixFloatUnion
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 64)]
        [NativeCppClass]
        [UnsafeValueType]
        internal struct MatrixFloatPayload
        {
            private float data;
        }
    }
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _Mbstatet
{
    private int data;
}

/// <summary>
/// 72 bytes with 8-byte alignment is nine long slots.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V3
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
[UnsafeValueType]
internal struct _VECTOR3
{
    private int data;

    [StructLayout(LayoutKind.Explicit, Size = 12)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct Vector3IntUnion
    {
        [FieldOffset(0)]
        private int data;

        [StructLayout(LayoutKind.Sequential, Size = 12)]
        [NativeCppClass]
        [UnsafeValueType]
        internal struct Vector3FloatPayload
        {
            private float data;
        }
    }
}

/// <summary>
/// The 8 bytes fit two 4-byte ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _ldiv_t
{
    private int data;
}
