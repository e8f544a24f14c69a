// Stand-in for the native DICOM-to-voxel engine object (DICOMUtility) that DicomCLR wraps.
using System;

/// <summary>
/// The engine's state, kept in unmanaged memory as the native object's is; strings are held as
/// unmanaged UTF-16 copies that NativeModule.DestructDicomUtility frees.
/// </summary>
public struct DICOMUtility
{
    internal IntPtr dbPath;
    internal IntPtr coatingMaterial;
    internal IntPtr inputFolder;
    internal uint platformId;
    internal uint printModeId;
    internal double coatingMM;
    internal short scanPower;
    internal short tissueMatrix;
    internal short radioMatrix;
    internal short coating;
}
