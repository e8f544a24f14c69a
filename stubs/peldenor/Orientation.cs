// Stand-in for peldenor.dll's orientation searches: scores the part's axis-aligned orientations from its facets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace StandIn
{
    internal static class Orientation
    {
        /// <summary>Rows the caller's result array holds.</summary>
        private const int Choices = 8;

        /// <summary>Rotations about x, y and z, in degrees, applied in that order.</summary>
        private static readonly double[][] Candidates =
        {
            new[] { 0.0, 0, 0 }, new[] { 90.0, 0, 0 }, new[] { 180.0, 0, 0 }, new[] { 270.0, 0, 0 },
            new[] { 0.0, 90, 0 }, new[] { 0.0, 270, 0 }
        };

        public enum Search
        {
            MinimumSupport,
            MaximumHorizontalArea,
            BestPartFinish,
            DimensionalAccuracy,
            FitEnvelope
        }

        /// <summary>
        /// Writes the orientations, best first, into the caller's rows of x, y, z and returns how
        /// many; the envelope searches leave out orientations that do not fit.
        /// </summary>
        public static int Find(Search search, string stlPath, bool unitsMM, double selfSupportAngle, IntPtr rows, double[] envelope)
        {
            Mesh mesh;
            try
            {
                mesh = Mesh.Read(stlPath, unitsMM ? 1 / 25.4 : 1);
            }
            catch (Exception)
            {
                return -1;
            }
            var scored = new List<Tuple<double[], double>>();
            foreach (var rotation in Candidates)
            {
                var turned = mesh.Transformed(p => Rotate(p, rotation));
                var min = turned.Min;
                var max = turned.Max;
                if (envelope != null && (max.X - min.X > envelope[0] || max.Y - min.Y > envelope[1] || max.Z - min.Z > envelope[2]))
                {
                    continue;
                }
                scored.Add(Tuple.Create(rotation, Score(search, turned, min.Z, max.Z, selfSupportAngle)));
            }
            var best = scored.OrderBy(s => s.Item2).Take(Choices).ToList();
            var values = best.SelectMany(s => s.Item1).ToArray();
            Marshal.Copy(values, 0, rows, values.Length);
            return best.Count;
        }

        /// <summary>
        /// Lower is better: the support under overhangs steeper than the self-support angle, the
        /// negative footprint, the area of sloped facets that show steps, or the height.
        /// </summary>
        private static double Score(Search search, Mesh mesh, double bottom, double top, double selfSupportAngle)
        {
            switch (search)
            {
                case Search.MinimumSupport:
                    var limit = -Math.Sin(selfSupportAngle * Math.PI / 180);
                    return mesh.Triangles.Sum(t =>
                    {
                        var n = Normal(t, out var area);
                        var height = t.Average(p => p.Z) - bottom;
                        return n[2] < limit && height > 1e-6 ? area * -n[2] * height : 0;
                    });
                case Search.MaximumHorizontalArea:
                    return -Outline.Area(Outline.Hull(mesh.Vertices.Select(p => new[] { p.X, p.Y })));
                case Search.BestPartFinish:
                    return mesh.Triangles.Sum(t =>
                    {
                        var n = Normal(t, out var area);
                        return Math.Abs(n[2]) > 1e-6 && Math.Abs(n[2]) < 1 - 1e-6 ? area : 0;
                    });
                default:
                    return top - bottom;
            }
        }

        private static double[] Normal(Point3[] t, out double area)
        {
            var ux = t[1].X - t[0].X; var uy = t[1].Y - t[0].Y; var uz = t[1].Z - t[0].Z;
            var vx = t[2].X - t[0].X; var vy = t[2].Y - t[0].Y; var vz = t[2].Z - t[0].Z;
            var n = new[] { uy * vz - uz * vy, uz * vx - ux * vz, ux * vy - uy * vx };
            var length = Math.Sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
            area = length / 2;
            return length > 0 ? n.Select(c => c / length).ToArray() : new double[3];
        }

        private static Point3 Rotate(Point3 p, double[] degrees)
        {
            var a = degrees[0] * Math.PI / 180;
            var y = Math.Cos(a) * p.Y - Math.Sin(a) * p.Z;
            var z = Math.Sin(a) * p.Y + Math.Cos(a) * p.Z;
            var b = degrees[1] * Math.PI / 180;
            var x = Math.Cos(b) * p.X + Math.Sin(b) * z;
            z = -Math.Sin(b) * p.X + Math.Cos(b) * z;
            var c = degrees[2] * Math.PI / 180;
            return new Point3(Math.Cos(c) * x - Math.Sin(c) * y, Math.Sin(c) * x + Math.Cos(c) * y, z);
        }
    }
}
