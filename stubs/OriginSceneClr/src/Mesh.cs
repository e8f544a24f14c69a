// Stands in for OriginSceneClr (the native scene engine): triangle meshes, their STL files and 4x4 transforms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace OriginSceneClr
{
    internal struct Vec3
    {
        public double X, Y, Z;

        public Vec3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vec3 operator -(Vec3 a, Vec3 b) => new Vec3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vec3 Cross(Vec3 a, Vec3 b) => new Vec3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static double Dot(Vec3 a, Vec3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public double Length => Math.Sqrt(Dot(this, this));
    }

    /// <summary>
    /// An axis-aligned box; Empty grows to hold whatever is added.
    /// </summary>
    internal struct Box
    {
        public Vec3 Min, Max;

        public static Box Empty => new Box
        {
            Min = new Vec3(double.MaxValue, double.MaxValue, double.MaxValue),
            Max = new Vec3(double.MinValue, double.MinValue, double.MinValue)
        };

        public bool IsEmpty => Min.X > Max.X;

        public Box Add(Vec3 p) => new Box
        {
            Min = new Vec3(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z)),
            Max = new Vec3(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z))
        };

        public Vec3 Center => new Vec3((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        public Vec3 Size => Max - Min;

        public bool Overlaps(Box other, double eps)
        {
            return Min.X < other.Max.X - eps && other.Min.X < Max.X - eps
                && Min.Y < other.Max.Y - eps && other.Min.Y < Max.Y - eps
                && Min.Z < other.Max.Z - eps && other.Min.Z < Max.Z - eps;
        }

        public static Box Of(IEnumerable<Vec3[]> triangles)
        {
            var box = Empty;
            foreach (var t in triangles)
            {
                box = box.Add(t[0]).Add(t[1]).Add(t[2]);
            }

            return box;
        }
    }

    internal static class Stl
    {
        // Binary and ASCII STL are read by the suite's own STL utilities (054).
        public static List<Vec3[]> Read(string path)
        {
            return StlUtilities.STL.StlFile.Read(path)
                .Select(facet => facet.Vertices.Select(v => new Vec3(v.X, v.Y, v.Z)).ToArray())
                .ToList();
        }

        public static void Write(string path, IEnumerable<Vec3[]> triangles)
        {
            var list = triangles.ToList();
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[80]);
                writer.Write((uint)list.Count);
                foreach (var t in list)
                {
                    var n = Vec3.Cross(t[1] - t[0], t[2] - t[0]);
                    var length = n.Length;
                    WriteVertex(writer, length > 0 ? new Vec3(n.X / length, n.Y / length, n.Z / length) : n);
                    WriteVertex(writer, t[0]);
                    WriteVertex(writer, t[1]);
                    WriteVertex(writer, t[2]);
                    writer.Write((ushort)0);
                }
            }
        }

        private static void WriteVertex(BinaryWriter writer, Vec3 v)
        {
            writer.Write((float)v.X);
            writer.Write((float)v.Y);
            writer.Write((float)v.Z);
        }

        /// <summary>
        /// The twelve outward-facing triangles of a box.
        /// </summary>
        public static IEnumerable<Vec3[]> BoxTriangles(Box b)
        {
            Vec3 P(int i) => new Vec3((i & 1) == 0 ? b.Min.X : b.Max.X, (i & 2) == 0 ? b.Min.Y : b.Max.Y, (i & 4) == 0 ? b.Min.Z : b.Max.Z);
            int[][] faces =
            {
                new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 },
                new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }
            };
            foreach (var f in faces)
            {
                yield return new[] { P(f[0]), P(f[1]), P(f[2]) };
                yield return new[] { P(f[0]), P(f[2]), P(f[3]) };
            }
        }

        /// <summary>
        /// Volume enclosed by a closed mesh (sum of signed tetrahedra from the origin).
        /// </summary>
        public static double Volume(IEnumerable<Vec3[]> triangles)
        {
            return Math.Abs(triangles.Sum(t => Vec3.Dot(t[0], Vec3.Cross(t[1], t[2]))) / 6.0);
        }
    }

    /// <summary>
    /// Row-major 4x4 transforms as TrayItem.Matrix holds them: the translation is the last column.
    /// </summary>
    internal static class Transform
    {
        public static double[,] Identity()
        {
            var m = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                m[i, i] = 1;
            }

            return m;
        }

        public static double[,] From(float[][] matrix)
        {
            var m = Identity();
            if (matrix == null)
            {
                return m;
            }

            for (int r = 0; r < Math.Min(4, matrix.Length); r++)
            {
                for (int c = 0; c < Math.Min(4, matrix[r]?.Length ?? 0); c++)
                {
                    m[r, c] = matrix[r][c];
                }
            }

            return m;
        }

        public static float[][] ToArray(double[,] m)
        {
            return Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(c => (float)m[r, c]).ToArray()).ToArray();
        }

        public static double[,] Multiply(double[,] a, double[,] b)
        {
            var m = new double[4, 4];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        m[r, c] += a[r, k] * b[k, c];
                    }
                }
            }

            return m;
        }

        public static double[,] Translation(double x, double y, double z)
        {
            var m = Identity();
            m[0, 3] = x;
            m[1, 3] = y;
            m[2, 3] = z;
            return m;
        }

        /// <summary>
        /// A quarter turn about the X axis (axis 0) or the Y axis (axis 1).
        /// </summary>
        public static double[,] QuarterTurn(int axis)
        {
            var m = Identity();
            int a = axis == 0 ? 1 : 0, b = 2;
            m[a, a] = 0;
            m[b, b] = 0;
            m[a, b] = -1;
            m[b, a] = 1;
            return m;
        }

        public static Vec3 Apply(double[,] m, Vec3 v)
        {
            return new Vec3(
                m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z + m[0, 3],
                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z + m[1, 3],
                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z + m[2, 3]);
        }

        public static Vec3[] Apply(double[,] m, Vec3[] t)
        {
            return new[] { Apply(m, t[0]), Apply(m, t[1]), Apply(m, t[2]) };
        }
    }
}
