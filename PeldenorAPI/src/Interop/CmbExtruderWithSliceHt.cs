/*
 * Mirrors a native record byte for byte: sequential layout, Pack = 1 and fixed-size inline strings
 * give it a set size for marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace PeldenorAPI.Interop
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmbExtruderWithSliceHt
    {
        public int matId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string materialName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string nozzleName;
        public Single sliceHeight;
        public Single temperatureOffset;
    }
}
