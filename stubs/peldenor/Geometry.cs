// Stand-in for peldenor.dll's geometry kernel: STL reading and writing, plane sections and outlines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace StandIn
{
    internal struct Point3
    {
        public double X, Y, Z;

        public Point3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// A triangle mesh read from a binary or ASCII STL file.
    /// </summary>
    internal class Mesh
    {
        public readonly List<Point3[]> Triangles = new List<Point3[]>();

        public static Mesh Read(string path, double scale)
        {
            // Binary and ASCII STL are read by the build service's own STL utilities.
            var mesh = new Mesh();
            foreach (var facet in StlUtilities.STL.StlFile.Read(path))
            {
                mesh.Triangles.Add(facet.Vertices.Select(v => new Point3(v.X * scale, v.Y * scale, v.Z * scale)).ToArray());
            }
            if (mesh.Triangles.Count == 0)
            {
                throw new InvalidDataException("No facets in " + path);
            }
            return mesh;
        }

        public IEnumerable<Point3> Vertices => Triangles.SelectMany(t => t);

        public Point3 Min => new Point3(Vertices.Min(p => p.X), Vertices.Min(p => p.Y), Vertices.Min(p => p.Z));

        public Point3 Max => new Point3(Vertices.Max(p => p.X), Vertices.Max(p => p.Y), Vertices.Max(p => p.Z));

        public Mesh Transformed(Func<Point3, Point3> transform)
        {
            var mesh = new Mesh();
            mesh.Triangles.AddRange(Triangles.Select(t => t.Select(transform).ToArray()));
            return mesh;
        }

        /// <summary>
        /// The enclosed volume, from the signed volumes of the facets against the origin.
        /// </summary>
        public double Volume()
        {
            return Math.Abs(Triangles.Sum(t =>
                (t[0].X * (t[1].Y * t[2].Z - t[2].Y * t[1].Z) - t[1].X * (t[0].Y * t[2].Z - t[2].Y * t[0].Z) +
                 t[2].X * (t[0].Y * t[1].Z - t[1].Y * t[0].Z)) / 6.0));
        }

        /// <summary>
        /// The points where the facets cross the plane at height z.
        /// </summary>
        public List<double[]> Section(double z)
        {
            var points = new List<double[]>();
            foreach (var t in Triangles)
            {
                for (var i = 0; i < 3; i++)
                {
                    var a = t[i];
                    var b = t[(i + 1) % 3];
                    if ((a.Z - z) * (b.Z - z) < 0 || (a.Z == z && b.Z != z))
                    {
                        var f = (z - a.Z) / (b.Z - a.Z);
                        points.Add(new[] { a.X + f * (b.X - a.X), a.Y + f * (b.Y - a.Y) });
                    }
                }
            }
            return points;
        }

        public static void WriteBinary(string path, IList<Point3[]> triangles)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[80]);
                writer.Write((uint)triangles.Count);
                foreach (var t in triangles)
                {
                    writer.Write(0f);
                    writer.Write(0f);
                    writer.Write(0f);
                    foreach (var p in t)
                    {
                        writer.Write((float)p.X);
                        writer.Write((float)p.Y);
                        writer.Write((float)p.Z);
                    }
                    writer.Write((ushort)0);
                }
            }
        }

        /// <summary>
        /// The twelve facets of an axis-aligned box.
        /// </summary>
        public static List<Point3[]> Box(Point3 min, Point3 max)
        {
            var c = new Point3[8];
            for (var i = 0; i < 8; i++)
            {
                c[i] = new Point3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
            }
            int[][] faces = { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } };
            var triangles = new List<Point3[]>();
            foreach (var f in faces)
            {
                triangles.Add(new[] { c[f[0]], c[f[1]], c[f[2]] });
                triangles.Add(new[] { c[f[0]], c[f[2]], c[f[3]] });
            }
            return triangles;
        }
    }

    internal static class Outline
    {
        /// <summary>
        /// The convex hull, counter-clockwise (monotone chain).
        /// </summary>
        public static List<double[]> Hull(IEnumerable<double[]> points)
        {
            var sorted = points.OrderBy(p => p[0]).ThenBy(p => p[1]).ToList();
            if (sorted.Count < 3)
            {
                return sorted;
            }
            var hull = new List<double[]>();
            for (var pass = 0; pass < 2; pass++)
            {
                var start = hull.Count;
                foreach (var p in sorted)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                    {
                        hull.RemoveAt(hull.Count - 1);
                    }
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
                sorted.Reverse();
            }
            return hull;
        }

        private static double Cross(double[] o, double[] a, double[] b)
        {
            return (a[0] - o[0]) * (b[1] - o[1]) - (a[1] - o[1]) * (b[0] - o[0]);
        }

        public static double Area(IList<double[]> polygon)
        {
            double area = 0;
            for (var i = 0; i < polygon.Count; i++)
            {
                var a = polygon[i];
                var b = polygon[(i + 1) % polygon.Count];
                area += a[0] * b[1] - b[0] * a[1];
            }
            return Math.Abs(area) / 2;
        }

        public static double Length(IList<double[]> polygon)
        {
            double length = 0;
            for (var i = 0; i < polygon.Count; i++)
            {
                var a = polygon[i];
                var b = polygon[(i + 1) % polygon.Count];
                length += Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]));
            }
            return length;
        }

        /// <summary>
        /// The polygon moved towards its centroid by distance, for the road inside the outer one.
        /// </summary>
        public static List<double[]> Inset(IList<double[]> polygon, double distance)
        {
            var cx = polygon.Average(p => p[0]);
            var cy = polygon.Average(p => p[1]);
            return polygon.Select(p =>
            {
                var dx = p[0] - cx;
                var dy = p[1] - cy;
                var r = Math.Sqrt(dx * dx + dy * dy);
                var f = r > distance ? (r - distance) / r : 0;
                return new[] { cx + dx * f, cy + dy * f };
            }).ToList();
        }

        public static List<double[]> Rectangle(double minX, double minY, double maxX, double maxY)
        {
            return new List<double[]> { new[] { minX, minY }, new[] { maxX, minY }, new[] { maxX, maxY }, new[] { minX, maxY } };
        }
    }
}
