// Stand-in for peldenor.dll's memory conventions: wide strings in, CoTaskMem buffers and protobuf replies out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Reading and writing the native arguments: strings arrive as UTF-16 pointers, outputs are
    /// written through pointers, and every buffer handed back is CoTaskMem the caller frees.
    /// </summary>
    internal static class Native
    {
        public static string Str(IntPtr text)
        {
            return text == IntPtr.Zero ? null : Marshal.PtrToStringUni(text);
        }

        public static string[] StrArray(IntPtr array, int count)
        {
            var result = new string[Math.Max(0, count)];
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = Str(Marshal.ReadIntPtr(array, i * IntPtr.Size));
            }
            return result;
        }

        /// <summary>
        /// Writes at most capacity - 1 characters and the terminating zero into a caller's buffer.
        /// </summary>
        public static void WriteStr(IntPtr buffer, int capacity, string value)
        {
            if (buffer == IntPtr.Zero || capacity <= 0)
            {
                return;
            }
            value = value ?? "";
            var chars = value.ToCharArray(0, Math.Min(value.Length, capacity - 1));
            Marshal.Copy(chars, 0, buffer, chars.Length);
            Marshal.WriteInt16(buffer, chars.Length * 2, 0);
        }

        public static void WriteInt(IntPtr target, int value)
        {
            if (target != IntPtr.Zero)
            {
                Marshal.WriteInt32(target, value);
            }
        }

        public static void WriteBool(IntPtr target, bool value)
        {
            WriteInt(target, value ? 1 : 0);
        }

        public static void WritePtr(IntPtr target, IntPtr value)
        {
            if (target != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(target, value);
            }
        }

        public static void WriteDouble(IntPtr target, double value)
        {
            if (target != IntPtr.Zero)
            {
                Marshal.Copy(new[] { value }, 0, target, 1);
            }
        }

        public static double ReadDouble(IntPtr source)
        {
            var value = new double[1];
            Marshal.Copy(source, value, 0, 1);
            return value[0];
        }

        public static IntPtr Alloc(int[] values)
        {
            var block = Marshal.AllocCoTaskMem(Math.Max(1, values.Length) * sizeof(int));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        public static IntPtr Alloc(float[] values)
        {
            var block = Marshal.AllocCoTaskMem(Math.Max(1, values.Length) * sizeof(float));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        public static IntPtr Alloc(byte[] values)
        {
            var block = Marshal.AllocCoTaskMem(Math.Max(1, values.Length));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        /// <summary>
        /// Serializes a reply message and hands it out as a CoTaskMem buffer and its length.
        /// </summary>
        public static void Reply(object message, IntPtr bytesOut, IntPtr countOut)
        {
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.NonGeneric.Serialize(stream, message);
                bytes = stream.ToArray();
            }
            // An empty message still needs a non-empty buffer, which the caller counts as a reply.
            if (bytes.Length == 0)
            {
                bytes = new byte[] { 0x0A, 0x00 };
            }
            WritePtr(bytesOut, Alloc(bytes));
            WriteInt(countOut, bytes.Length);
        }

        public static IntPtr NewHandle(object target)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        public static T Target<T>(IntPtr handle) where T : class
        {
            return handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as T;
        }

        public static void FreeHandle(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(handle).Free();
            }
        }

        /// <summary>
        /// Calls a function pointer handed in by the caller. Under Mono a pointer made from a
        /// managed delegate comes back as that delegate, so it is invoked by its own signature.
        /// </summary>
        public static void Call(IntPtr function, Type delegateType, params object[] args)
        {
            if (function != IntPtr.Zero)
            {
                Marshal.GetDelegateForFunctionPointer(function, delegateType).DynamicInvoke(args);
            }
        }

        public static object CallResult(IntPtr function, Type delegateType, params object[] args)
        {
            return function == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(function, delegateType).DynamicInvoke(args);
        }
    }
}
