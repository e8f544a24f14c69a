// Stands in for VoxelPrintCLR (the native voxel engine): reads the slice images and writes a plain voxel file of their materials.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace VoxelPrintCLR
{
    /// <summary>
    /// The voxel file written: "GCVF", version 1, width, height, slice count (int32), x and y
    /// resolution, slice thickness and mesh resolution (float), the material count and each
    /// material's name and RGBA, then one byte a voxel, slice by slice and row by row: 0 for no
    /// material, else the material's index + 1.
    /// </summary>
    public class VoxelPrintGenerator
    {
        private readonly VoxelCreatorReporterClr reporter;

        public VoxelPrintGenerator(VoxelCreatorReporterClr reporter)
        {
            this.reporter = reporter;
        }

        /// <summary>
        /// The PNG slices are m_filePrefix + slice number + ".png". While m_material2Color is empty
        /// this lists the slices' colours other than the background in it (at most
        /// m_maxNumberOfColors); once they are mapped to materials it writes m_voxelFilePath.
        /// </summary>
        public bool CreateFromParams(VoxelCreationParams creationParams)
        {
            try
            {
                string[] slices = FindSlices(creationParams.m_filePrefix, ".png", creationParams.m_slice0, creationParams.m_numberOfSlices);
                RGBAColor back = creationParams.m_backgroundMaterial;
                int background = ToArgb(back.m_Red, back.m_Green, back.m_Blue, back.m_Alpha);

                if (creationParams.m_material2Color == null || creationParams.m_material2Color.Count == 0)
                {
                    List<int> colors = new List<int>();
                    for (int i = 0; i < slices.Length; i++)
                    {
                        int width, height;
                        foreach (int pixel in ReadPixels(slices[i], out width, out height))
                        {
                            if (pixel != background && !colors.Contains(pixel))
                                colors.Add(pixel);
                        }
                        if (colors.Count > creationParams.m_maxNumberOfColors)
                        {
                            reporter.ReportError(string.Format("{0} colours found by slice {1}; at most {2} allowed", colors.Count, i, creationParams.m_maxNumberOfColors));
                            return false;
                        }
                        reporter.ReportStatus(i, slices.Length);
                    }
                    creationParams.m_material2Color = colors.Select(c => new MaterialToRgb { m_materialName = "", m_rgbVal = FromArgb(c) }).ToList();
                    return true;
                }

                List<KeyValuePair<string, RGBAColor>> materials = creationParams.m_material2Color
                    .Select(m => new KeyValuePair<string, RGBAColor>(m.m_materialName, m.m_rgbVal)).ToList();
                return Write(creationParams.m_voxelFilePath, slices, materials, creationParams.m_xDpi, creationParams.m_yDpi,
                    creationParams.m_sliceThickness, creationParams.m_meshResolutionInMM);
            }
            catch (Exception ex)
            {
                reporter.ReportError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The configuration's [Build] section gives "Number of slices", "Slice files" (the BMP
        /// prefix, relative to the configuration's folder; slices are numbered from 0), "X
        /// resolution", "Y resolution" and "Slice thickness"; a value may end with ';'. Pixels of a
        /// listed material's colour get that material; others stay empty.
        /// </summary>
        public bool CreateFromBmp(string configFilePath, string voxelFilePath, Dictionary<string, RGBAColor> material2Color, float meshResolution)
        {
            try
            {
                Dictionary<string, string> build = ReadSection(configFilePath, "Build");
                string prefix = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(configFilePath)), build["Slice files"]);
                string[] slices = FindSlices(prefix, ".bmp", 0, uint.Parse(build["Number of slices"]));
                return Write(voxelFilePath, slices, material2Color.ToList(),
                    float.Parse(build["X resolution"], CultureInfo.InvariantCulture), float.Parse(build["Y resolution"], CultureInfo.InvariantCulture),
                    float.Parse(build["Slice thickness"], CultureInfo.InvariantCulture), meshResolution);
            }
            catch (KeyNotFoundException ex)
            {
                reporter.ReportError("Configuration " + configFilePath + ": " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                reporter.ReportError(ex.Message);
                return false;
            }
        }

        private bool Write(string voxelFilePath, string[] slices, List<KeyValuePair<string, RGBAColor>> materials,
            float xDpi, float yDpi, float thickness, float meshResolution)
        {
            Dictionary<int, byte> indexOfColor = new Dictionary<int, byte>();
            for (int m = 0; m < materials.Count; m++)
            {
                RGBAColor c = materials[m].Value;
                indexOfColor[ToArgb(c.m_Red, c.m_Green, c.m_Blue, c.m_Alpha)] = (byte)(m + 1);
            }

            int firstWidth = 0, firstHeight = 0;
            using (BinaryWriter writer = new BinaryWriter(File.Create(voxelFilePath)))
            {
                for (int i = 0; i < slices.Length; i++)
                {
                    int width, height;
                    int[] pixels = ReadPixels(slices[i], out width, out height);
                    if (i == 0)
                    {
                        firstWidth = width;
                        firstHeight = height;
                        writer.Write("GCVF".ToCharArray());
                        writer.Write(1);
                        writer.Write(width);
                        writer.Write(height);
                        writer.Write(slices.Length);
                        writer.Write(xDpi);
                        writer.Write(yDpi);
                        writer.Write(thickness);
                        writer.Write(meshResolution);
                        writer.Write(materials.Count);
                        foreach (KeyValuePair<string, RGBAColor> material in materials)
                        {
                            writer.Write(material.Key ?? "");
                            writer.Write(new byte[] { material.Value.m_Red, material.Value.m_Green, material.Value.m_Blue, material.Value.m_Alpha });
                        }
                    }
                    else if (width != firstWidth || height != firstHeight)
                    {
                        throw new InvalidDataException("Slice " + slices[i] + " differs in size from the first slice");
                    }

                    byte[] voxels = new byte[pixels.Length];
                    for (int p = 0; p < pixels.Length; p++)
                    {
                        byte index;
                        voxels[p] = indexOfColor.TryGetValue(pixels[p], out index) ? index : (byte)0;
                    }
                    writer.Write(voxels);
                    reporter.ReportStatus(i, slices.Length);
                }
            }
            return true;
        }

        /// <summary>
        /// The files prefix + number + extension for the numbers first .. first + count - 1; a
        /// number may be written with leading zeros.
        /// </summary>
        private static string[] FindSlices(string filePrefix, string extension, uint first, uint count)
        {
            string folder = Path.GetDirectoryName(filePrefix);
            string prefix = Path.GetFileName(filePrefix);
            Dictionary<long, string> byNumber = new Dictionary<long, string>();
            foreach (string file in Directory.GetFiles(folder, prefix + "*" + extension))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                long number;
                if (name.Length > prefix.Length && name.Substring(prefix.Length).All(char.IsDigit) && long.TryParse(name.Substring(prefix.Length), out number))
                    byNumber[number] = file;
            }

            string[] slices = new string[count];
            for (uint i = 0; i < count; i++)
            {
                if (!byNumber.TryGetValue(first + i, out slices[i]))
                    throw new FileNotFoundException("Slice " + (first + i) + " not found: " + filePrefix + (first + i) + extension);
            }
            return slices;
        }

        private static int[] ReadPixels(string path, out int width, out int height)
        {
            using (Bitmap bitmap = new Bitmap(path))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    int[] pixels = new int[width * height];
                    for (int y = 0; y < height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
                    return pixels;
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }

        private static Dictionary<string, string> ReadSection(string path, string section)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("=") && !line.StartsWith(";"))
                    values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim().TrimEnd(';').Trim();
            }
            return values;
        }

        private static int ToArgb(byte red, byte green, byte blue, byte alpha)
        {
            return Color.FromArgb(alpha, red, green, blue).ToArgb();
        }

        private static RGBAColor FromArgb(int argb)
        {
            Color color = Color.FromArgb(argb);
            return new RGBAColor { m_Red = color.R, m_Green = color.G, m_Blue = color.B, m_Alpha = color.A };
        }
    }
}
