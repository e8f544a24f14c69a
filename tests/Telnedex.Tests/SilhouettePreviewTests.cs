/*
 * Feeds three identical layers of bead moves, a 10 by 10 square with a 2 by 2 hole in its middle,
 * through an IncrementalCmbExtruder and reads back the STL file it writes. Contour turns a list of
 * corner coordinates into one island at a layer's height. Cross gives twice a triangle's signed
 * area in the XY plane, which the test halves to sum the area of the top face.
 */
using System;
using System.IO;
using System.Linq;
using StlUtilities.STL;
using Telnedex.Cmb;
using Telnedex.Enumerations;
using Telnedex.Model;
using Xunit;

namespace Telnedex.Tests
{
    public class SilhouettePreviewTests
    {
        const double SliceHeight = 0.25;

        /// <summary>
        /// Coordinates come in x, y pairs, and a closed contour repeats its first point at the end;
        /// layer 2, for example, sits at z = 2 × 0.25 = 0.5.
        /// </summary>
        static void Contour(CmbExtruder reader, int layer, params double[] xy)
        {
            double z = layer * SliceHeight;
            // The first move of a contour has no area, so it starts a new island.
            reader.OnMove(layer, new CmbBeadPoint(xy[0], xy[1], z, 0.5, 0, CmbBeadMode.beadInterior));
            for (int i = 2; i < xy.Length; i += 2)
                reader.OnMove(layer, new CmbBeadPoint(xy[i], xy[i + 1], z, 0.5, 1, CmbBeadMode.beadInterior));
        }

        /// <summary>
        /// Positive when a, b, c run counterclockwise seen from above, so its absolute value halved
        /// is the triangle's area.
        /// </summary>
        static double Cross(StlUtilities.Mathematics.Point3 a, StlUtilities.Mathematics.Point3 b, StlUtilities.Mathematics.Point3 c)
            => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        [Fact]
        public void CmbMovesOfASquareWithAHoleBecomeAClosedPreviewWithTheHoleLeftOpen()
        {
            var stl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".stl");
            var cmbInfo = new CmbInfo { numLayers = 3, sliceHeight = SliceHeight, partBuildStyle = "normal" };
            var reader = new IncrementalCmbExtruder(stl, cmbInfo, 1);
            try
            {
                foreach (var layer in new[] { 0, 1, 2 })
                {
                    reader.OnNewLayer(layer, null, (float)SliceHeight);
                    reader.OnToolpath(0, 0, 0, 1, 1, ToolpathPurposeType.cadBody);
                    Contour(reader, layer, 0, 0, 10, 0, 10, 10, 0, 10, 0, 0);
                    // The hole runs clockwise, against the counterclockwise outer square.
                    Contour(reader, layer, 4, 4, 4, 6, 6, 6, 6, 4, 4, 4);
                }
                reader.Done();

                Assert.True(reader.Result());
                Assert.Equal(2, reader.LayersCount);

                var triangles = StlFile.Read(stl);
                // 0.75 is the last layer's height, 0.5, plus one slice height.
                var top = triangles.Where(t => t.Vertices.All(v => Math.Abs(v.Z - 0.75) < 1e-6)).ToList();
                // The top face covers the square less the hole, and no triangle spans the hole.
                Assert.Equal(96, top.Sum(t => Math.Abs(Cross(t.Vertices[0], t.Vertices[1], t.Vertices[2])) / 2), 3);
                // An edge's cross product with the vector to (5, 5), the hole's centre, is
                // positive for all three edges only when a counterclockwise triangle contains that
                // point.
                Assert.DoesNotContain(top, t => Enumerable.Range(0, 3).All(i =>
                    (t.Vertices[(i + 1) % 3].X - t.Vertices[i].X) * (5 - t.Vertices[i].Y) -
                    (t.Vertices[(i + 1) % 3].Y - t.Vertices[i].Y) * (5 - t.Vertices[i].X) > 0));
                Assert.All(top, t => Assert.True(t.Normal.Z > 0.99));
                Assert.Equal(0.25, triangles.Min(t => t.Vertices.Min(v => v.Z)), 6);
            }
            finally
            {
                File.Delete(stl);
            }
        }
    }
}
