/*
 * Builds the test inputs. Box writes an axis-aligned box as a binary STL file and returns its
 * path. Item wraps such a path with a translation-only 4 × 4 matrix, and Tray places items on a
 * fixed printer and material description. The anonymous objects become JSON request bodies when
 * the host serializes them, so their property names are the names on the wire.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZaldeRio.Tests
{
    /// <summary>
    /// Box meshes as binary STL files and tray descriptions that place them.
    /// </summary>
    public static class Trays
    {
        /// <summary>
        /// A box from the origin to (x, y, z), each face cut into n by n squares (12 n² triangles).
        /// </summary>
        public static string Box(string folder, double x, double y, double z, int n = 1)
        {
            // The name depends only on the dimensions and n, so equal boxes share one file, and
            // File.Create overwrites it on each call.
            var path = Path.Combine(folder, $"box-{x}-{y}-{z}-{n}.stl");
            var triangles = new List<double[][]>();
            // Adds two triangles per cell of an n by n grid spanned by u and v from origin. The
            // vertex order makes u × v the face's outward normal.
            void Face(double[] origin, double[] u, double[] v)
            {
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        // Corner (i + a, j + b) of the grid, scaled by 1/n along u and v. For
                        // example, n = 2, i = 1 and a = 1 reach the full length of u.
                        double[] P(int a, int b) => Enumerable.Range(0, 3).Select(k => origin[k] + u[k] * (i + a) / n + v[k] * (j + b) / n).ToArray();
                        triangles.Add(new[] { P(0, 0), P(1, 0), P(1, 1) });
                        triangles.Add(new[] { P(0, 0), P(1, 1), P(0, 1) });
                    }
                }
            }

            // Bottom face: u runs along y and v along x, so u × v points down, out of the box. The
            // other five calls pair their axes so each normal also points outward.
            Face(new[] { 0, 0, 0.0 }, new[] { 0, y, 0 }, new[] { x, 0, 0.0 });
            Face(new[] { 0, 0, z }, new[] { x, 0, 0.0 }, new[] { 0, y, 0 });
            Face(new[] { 0, 0, 0.0 }, new[] { x, 0, 0.0 }, new[] { 0, 0, z });
            Face(new[] { 0, y, 0 }, new[] { 0, 0, z }, new[] { x, 0, 0.0 });
            Face(new[] { 0, 0, 0.0 }, new[] { 0, 0, z }, new[] { 0, y, 0 });
            Face(new[] { x, 0, 0 }, new[] { 0, y, 0 }, new[] { 0, 0, z });
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // Binary STL layout: an 80-byte header and the triangle count, then per triangle a
                // 12-byte normal left zero, nine floats and a 2-byte attribute, 50 bytes in all.
                writer.Write(new byte[80]);
                writer.Write((uint)triangles.Count);
                foreach (var t in triangles)
                {
                    writer.Write(new byte[12]);
                    foreach (var value in t.SelectMany(p => p))
                    {
                        writer.Write((float)value);
                    }

                    writer.Write((ushort)0);
                }
            }

            return path;
        }

        public static object Item(string id, string file, double x, double y, double z)
        {
            return new
            {
                Id = id,
                ItemName = id,
                FilePath = new[] { file },
                Matrix = new[] { new[] { 1, 0, 0, x }, new[] { 0, 1, 0, y }, new[] { 0, 0, 1, z }, new[] { 0, 0, 0, 1.0 } }
            };
        }

        /// <summary>
        /// A 100 x 60 x 50 mm tray cut in layers of the given thickness.
        /// </summary>
        public static object Tray(double sliceThickness, int extraBaseLayers, params object[] items)
        {
            return new
            {
                PrinterProperties = new { PrinterTrayXSizeMM = 100, PrinterTrayYSizeMM = 60, PrinterTrayZSizeMM = 50 },
                MaterialProperties = new { SliceThickness = sliceThickness, ExtraBaseLayers = extraBaseLayers, SeparationMM = 2, TrayMarginMM = 1 },
                TrayItems = items
            };
        }
    }
}
