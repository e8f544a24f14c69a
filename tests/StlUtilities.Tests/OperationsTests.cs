using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StlUtilities;
using StlUtilities.Mathematics;
using StlUtilities.STL;
using Xunit;

namespace StlUtilities.Tests
{
    public class OperationsTests : IDisposable
    {
        readonly List<string> _files = new List<string>();

        static readonly double[] Identity = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        string Temp(string content)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            _files.Add(path);
            return path;
        }

        string Track(string path)
        {
            _files.Add(path);
            return path;
        }

        // One triangle from (0,0,0) to (1,1,0) as ASCII STL.
        static string AsciiTriangle(string x0 = "0") =>
            "solid part\n facet normal 0 0 1\n  outer loop\n   vertex " + x0 + " 0 0\n   vertex 1 0 0\n   vertex 1 1 0\n  endloop\n endfacet\nendsolid part\n";

        string BinaryTriangle()
        {
            var path = Track(Path.GetTempFileName());
            StlFile.WriteBinary(path, new List<StlTriangle>
            {
                StlTriangle.Create(new Point3(0, 0, 0), new Point3(2, 0, 0), new Point3(0, 3, 1), new Vector3(0, 0, 1))
            });
            return path;
        }

        [Fact]
        public void MergeSTLsWritesOneStlWhoseBoundingBoxIsTheUnionOfTheMovedParts()
        {
            var ascii = Temp(AsciiTriangle());
            var binary = BinaryTriangle();
            var shift = (double[])Identity.Clone();
            shift[3] = 10;
            shift[7] = -5;

            var result = Operations.MergeSTLs(new List<string> { ascii, binary },
                new List<Transform> { new Transform(Identity), new Transform(shift) });
            Track(result.FilePath);

            Assert.Equal(0, result.BoundingBoxMinimum.X, 6);
            Assert.Equal(-5, result.BoundingBoxMinimum.Y, 6);
            Assert.Equal(12, result.BoundingBoxMaximum.X, 6);
            Assert.Equal(1, result.BoundingBoxMaximum.Y, 6);

            var merged = StlFile.Read(result.FilePath);
            Assert.Equal(2, merged.Count);
            Assert.Equal(10, merged[1].Vertices[0].X, 6);
            Assert.Equal(1, merged[1].Vertices[2].Z, 6);
        }

        [Fact]
        public void TransformSTLRotatesAndMovesAsTheRowMajorMatrixSays()
        {
            var stl = Temp(AsciiTriangle());
            // 90° about Z, then +1 in X: (x, y) becomes (1 - y, x).
            var matrix = new[]
            {
                new float[] { 0, -1, 0, 1 },
                new float[] { 1, 0, 0, 0 },
                new float[] { 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 1 }
            };

            var result = Operations.TransformSTL(stl, new Transform(matrix));
            Track(result.FilePath);

            var moved = StlFile.Read(result.FilePath).Single();
            Assert.Equal(1, moved.Vertices[1].X, 6);
            Assert.Equal(1, moved.Vertices[1].Y, 6);
            Assert.Equal(0, moved.Vertices[2].X, 6);
            Assert.Equal(1, moved.Vertices[2].Y, 6);
            Assert.Equal(1, moved.Normal.Z, 6);
            Assert.Equal(0, result.BoundingBoxMinimum.X, 6);
            Assert.Equal(1, result.BoundingBoxMaximum.Y, 6);
        }

        [Fact]
        public void AsciiStlWithAMalformedFacetIsRefused()
        {
            var broken = Temp(AsciiTriangle().Replace("vertex 1 1 0", "vertex 1 1"));

            Assert.Throws<InvalidStlFormatException>(() => Operations.TransformSTL(broken, new Transform(Identity)));
        }

        public void Dispose()
        {
            _files.ForEach(File.Delete);
        }
    }
}
