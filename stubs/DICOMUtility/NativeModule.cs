// Stand-in for the native DICOM engine's functions (allocation, DICOMUtility's constructor,
// destructor and calls) that DicomCLR reaches: counts the DICOM slices of a folder, reads their
// kVp and slice thickness tags, reports progress and writes the output file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

public static unsafe class NativeModule
{
    // Status codes, numbered as DicomToPrint's DicomValidationStatus reads them.
    const int Ok = 0, NoInput = 1, BadDataFormat = 2, InconsistentHeights = 3, TooBigModel = 4,
        ReadFailure = 5, WriteFailure = 6, GcvfFailure = 7, InternalError = 8, TagMissing = -107;

    // Build heights in mm of the platform ids DicomToPrint passes (J850 62, J750 56, J5 84).
    static readonly Dictionary<uint, double> BuildHeightMM = new Dictionary<uint, double>
    {
        { 62, 200.0 }, { 56, 200.0 }, { 84, 190.0 },
    };

    public static void* New(ulong size)
    {
        byte* block = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
        for (ulong i = 0; i < size; i++) block[i] = 0;
        return block;
    }

    public static void Delete(void* block, ulong size)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }

    public static void ConstructDicomUtility(DICOMUtility* self, string dbPath, uint platformId, uint printModeId,
        double coatingMM, string coatingMaterial)
    {
        *self = default(DICOMUtility);
        self->dbPath = Marshal.StringToHGlobalUni(dbPath);
        self->coatingMaterial = Marshal.StringToHGlobalUni(coatingMaterial);
        self->platformId = platformId;
        self->printModeId = printModeId;
        self->coatingMM = coatingMM;
    }

    public static void DestructDicomUtility(DICOMUtility* self)
    {
        Marshal.FreeHGlobal(self->dbPath);
        Marshal.FreeHGlobal(self->coatingMaterial);
        Marshal.FreeHGlobal(self->inputFolder);
        *self = default(DICOMUtility);
    }

    /// <summary>The scan power is the kVp tag (0018,0060) of the folder's first slice.</summary>
    public static int ReadScanPower(DICOMUtility* self, string inputFolder, short* scanPower)
    {
        *scanPower = 0;
        int status = ListSlices(inputFolder, out List<string> slices);
        if (status != Ok) return status;
        double kvp;
        try
        {
            if (!TryReadNumber(slices[0], 0x0060, out kvp)) return TagMissing;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return ReadFailure;
        }
        *scanPower = (short)Math.Round(kvp);
        return Ok;
    }

    /// <summary>
    /// Keeps the HU thresholds and the folder for CreateGCVF, counts the slices and their bytes,
    /// and checks that all slices are equally thick (0018,0050) and that the stack with its
    /// coating above and below fits the platform's build height.
    /// </summary>
    public static int Validate(DICOMUtility* self, short scanPower, short tissueMatrix, short radioMatrix, short coating,
        string inputFolder, ulong* numOfSlices, uint* dataSize)
    {
        *numOfSlices = 0;
        *dataSize = 0;
        self->scanPower = scanPower;
        self->tissueMatrix = tissueMatrix;
        self->radioMatrix = radioMatrix;
        self->coating = coating;
        Marshal.FreeHGlobal(self->inputFolder);
        self->inputFolder = Marshal.StringToHGlobalUni(inputFolder);

        int status = ListSlices(inputFolder, out List<string> slices);
        if (status != Ok) return status;
        if (!BuildHeightMM.TryGetValue(self->platformId, out double buildHeight)) return InternalError;

        *numOfSlices = (ulong)slices.Count;
        double? thickness = null;
        try
        {
            *dataSize = (uint)Math.Min(uint.MaxValue, slices.Sum(s => new FileInfo(s).Length));
            foreach (string slice in slices)
            {
                if (!TryReadNumber(slice, 0x0050, out double sliceThickness)) return TagMissing;
                if (thickness.HasValue && Math.Abs(thickness.Value - sliceThickness) > 1e-6) return InconsistentHeights;
                thickness = sliceThickness;
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return ReadFailure;
        }
        return slices.Count * thickness.Value + 2 * self->coatingMM > buildHeight ? TooBigModel : Ok;
    }

    /// <summary>
    /// Writes &lt;outputFolder&gt;\&lt;fileName&gt;.gcvf from the validated folder, one record per slice,
    /// reporting each slice's share of the progress; a cancel removes the partial file.
    /// </summary>
    public static int CreateGCVF(DICOMUtility* self, string outputFolder, string fileName,
        Action<float> reportProgress, Func<bool> isCanceled)
    {
        if (self->inputFolder == IntPtr.Zero) return NoInput;
        int status = ListSlices(Marshal.PtrToStringUni(self->inputFolder), out List<string> slices);
        if (status != Ok) return status;
        if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrEmpty(outputFolder) || !Directory.Exists(outputFolder))
            return WriteFailure;

        string name = fileName.EndsWith(".gcvf", StringComparison.OrdinalIgnoreCase) ? fileName : fileName + ".gcvf";
        string outputPath = Path.Combine(outputFolder, name);
        bool canceled = false;
        try
        {
            using (var writer = new StreamWriter(outputPath, false, Encoding.UTF8))
            {
                writer.WriteLine("GCVF");
                writer.WriteLine("platformId=" + self->platformId + " printModeId=" + self->printModeId
                    + " material=" + Marshal.PtrToStringUni(self->coatingMaterial)
                    + " coatingMM=" + self->coatingMM.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine("scanPower=" + self->scanPower + " tissueMatrix=" + self->tissueMatrix
                    + " radioMatrix=" + self->radioMatrix + " coating=" + self->coating + " slices=" + slices.Count);
                for (int i = 0; i < slices.Count; i++)
                {
                    if (isCanceled())
                    {
                        canceled = true;
                        break;
                    }
                    writer.WriteLine("slice " + i + " " + Path.GetFileName(slices[i]) + " " + File.ReadAllBytes(slices[i]).Length);
                    reportProgress(i == slices.Count - 1 ? 1f : 1f / slices.Count);
                }
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            File.Delete(outputPath);
            return WriteFailure;
        }
        if (canceled)
        {
            File.Delete(outputPath);
            return GcvfFailure;
        }
        return Ok;
    }

    /// <summary>The folder's slices are its files that carry the DICOM marker, in name order.</summary>
    static int ListSlices(string folder, out List<string> slices)
    {
        slices = new List<string>();
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return NoInput;
        string[] files = Directory.GetFiles(folder);
        if (files.Length == 0) return NoInput;
        Array.Sort(files, StringComparer.Ordinal);
        try
        {
            slices.AddRange(files.Where(IsDicomFile));
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return ReadFailure;
        }
        return slices.Count == 0 ? BadDataFormat : Ok;
    }

    static bool IsDicomFile(string path)
    {
        var head = new byte[132];
        using (var stream = File.OpenRead(path))
        {
            return stream.Read(head, 0, head.Length) == head.Length && Encoding.ASCII.GetString(head, 128, 4) == "DICM";
        }
    }

    /// <summary>
    /// Reads a decimal-string element of group 0018 by walking the explicit-VR little-endian
    /// elements after the 128-byte preamble and the marker.
    /// </summary>
    static bool TryReadNumber(string path, ushort element, out double value)
    {
        value = 0;
        byte[] data = File.ReadAllBytes(path);
        uint wanted = (0x0018u << 16) | element;
        int pos = 132;
        while (pos + 8 <= data.Length)
        {
            uint tag = ((uint)BitConverter.ToUInt16(data, pos) << 16) | BitConverter.ToUInt16(data, pos + 2);
            string vr = Encoding.ASCII.GetString(data, pos + 4, 2);
            bool longForm = vr == "OB" || vr == "OW" || vr == "OF" || vr == "SQ" || vr == "UT" || vr == "UN";
            if (longForm && pos + 12 > data.Length) break;
            long length = longForm ? BitConverter.ToUInt32(data, pos + 8) : BitConverter.ToUInt16(data, pos + 6);
            int header = longForm ? 12 : 8;
            if (tag == wanted)
            {
                string text = Encoding.ASCII.GetString(data, pos + header, (int)Math.Min(length, data.Length - pos - header));
                return double.TryParse(text.Trim('\0', ' '), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            if (tag > wanted || length == uint.MaxValue) break;
            pos += header + (int)length;
        }
        return false;
    }
}
