// Stand-in for the native scene engine (STR_Scene): a tray item's STL model placed by its matrix,
// with the measures, slices and top views the scene operations read.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PJService.Data.Nodes;
using StlUtilities;
using StlUtilities.Mathematics;
using StlUtilities.STL;

namespace SceneCLR
{
    internal class TrayModel
    {
        public TrayModel(TrayItem item)
        {
            Item = item;
            var transform = item.Matrix != null ? new Transform(item.Matrix) : null;
            Triangles = StlFile.Read(item.ModelUrl)
                .Select(t => t.Vertices.Select(v => transform != null ? transform.Apply(v) : v).ToArray())
                .ToList();
            var points = Triangles.SelectMany(t => t).ToList();
            Min = new[] { points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z) };
            Max = new[] { points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z) };
        }

        public TrayItem Item { get; private set; }
        public List<Point3[]> Triangles { get; private set; }
        public double[] Min { get; private set; }
        public double[] Max { get; private set; }

        /// <summary>Enclosed volume in mm³ (sum of signed tetrahedra from the origin).</summary>
        public double Volume
        {
            get
            {
                return Math.Abs(Triangles.Sum(t =>
                    (t[0].X * (t[1].Y * t[2].Z - t[1].Z * t[2].Y) - t[0].Y * (t[1].X * t[2].Z - t[1].Z * t[2].X) + t[0].Z * (t[1].X * t[2].Y - t[1].Y * t[2].X)) / 6.0));
            }
        }

        public double FootprintArea { get { return (Max[0] - Min[0]) * (Max[1] - Min[1]); } }

        /// <summary>Fills the model's cross-section at height z (even-odd rule, one scan line per pixel row).</summary>
        public void DrawSlice(Graphics graphics, Brush brush, double z, double mmPerPixelX, double mmPerPixelY, int rows)
        {
            if (z < Min[2] || z > Max[2])
            {
                return;
            }
            var segments = new List<double[]>();
            foreach (var t in Triangles)
            {
                var crossing = new List<double[]>();
                for (int i = 0; i < 3; i++)
                {
                    Point3 a = t[i], b = t[(i + 1) % 3];
                    if ((a.Z - z) * (b.Z - z) < 0 || (a.Z == z && b.Z != z))
                    {
                        double f = (z - a.Z) / (b.Z - a.Z);
                        crossing.Add(new[] { a.X + f * (b.X - a.X), a.Y + f * (b.Y - a.Y) });
                    }
                }
                if (crossing.Count == 2)
                {
                    segments.Add(new[] { crossing[0][0], crossing[0][1], crossing[1][0], crossing[1][1] });
                }
            }
            for (int row = 0; row < rows; row++)
            {
                double y = (row + 0.5) * mmPerPixelY;
                var xs = segments.Where(s => (s[1] - y) * (s[3] - y) < 0)
                    .Select(s => s[0] + (y - s[1]) / (s[3] - s[1]) * (s[2] - s[0]))
                    .OrderBy(x => x).ToList();
                for (int i = 0; i + 1 < xs.Count; i += 2)
                {
                    graphics.FillRectangle(brush, (float)(xs[i] / mmPerPixelX), row, (float)Math.Max(1, (xs[i + 1] - xs[i]) / mmPerPixelX), 1);
                }
            }
        }

        /// <summary>Fills the model's outline seen from above.</summary>
        public void DrawTopView(Graphics graphics, Brush brush, double mmPerPixelX, double mmPerPixelY, double offsetX = 0, double offsetY = 0)
        {
            foreach (var t in Triangles)
            {
                graphics.FillPolygon(brush, t.Select(p => new PointF((float)((p.X - offsetX) / mmPerPixelX), (float)((p.Y - offsetY) / mmPerPixelY))).ToArray());
            }
        }
    }
}
