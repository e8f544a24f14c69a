/*
 * Loads STL meshes, passes every vertex through a Transform and writes the result to a new binary
 * STL in the temporary folder. MergeSTLs and TransformSTL both read through StlFile.Read, send the
 * triangles through Apply and finish in Write, which also measures the XY bounds returned with the
 * file path. Normals read from the source are dropped and recomputed after the vertices move.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StlUtilities.Mathematics;
using StlUtilities.STL;

namespace StlUtilities
{
    /// <summary>
    /// Writes the results as binary STL files in the temporary folder; the caller owns them.
    /// </summary>
    public static class Operations
    {
        /// <summary>
        /// Paths and transforms are paired by index.
        /// </summary>
        public static StlResult MergeSTLs(List<string> paths, List<Transform> transforms)
        {
            var triangles = new List<StlTriangle>();
            // transforms needs at least as many entries as paths; any extra transforms are
            // ignored.
            for (int i = 0; i < paths.Count; i++)
                triangles.AddRange(Apply(StlFile.Read(paths[i]), transforms[i]));

            return Write(triangles);
        }

        public static StlResult TransformSTL(string path, Transform transform)
        {
            return Write(Apply(StlFile.Read(path), transform));
        }

        static List<StlTriangle> Apply(List<StlTriangle> triangles, Transform transform)
        {
            var result = new List<StlTriangle>(triangles.Count);
            foreach (var t in triangles)
            {
                // The normal is passed as null because the stored one no longer matches the moved
                // vertices; ComputeNormal sets it from the new positions.
                var moved = StlTriangle.Create(transform.Apply(t.Vertices[0]), transform.Apply(t.Vertices[1]),
                    transform.Apply(t.Vertices[2]), null);
                moved.ComputeNormal();
                result.Add(moved);
            }
            return result;
        }

        static StlResult Write(List<StlTriangle> triangles)
        {
            // The bounds cover X and Y only. With no triangles, the minimums stay at
            // double.MaxValue and the maximums at double.MinValue.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var t in triangles)
            {
                foreach (var p in t.Vertices)
                {
                    minX = Math.Min(minX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxX = Math.Max(maxX, p.X);
                    maxY = Math.Max(maxY, p.Y);
                }
            }

            // A GUID in "N" format gives each call its own file name.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".stl");
            StlFile.WriteBinary(path, triangles);
            return new StlResult(path, new Vector2(minX, minY), new Vector2(maxX, maxY));
        }
    }
}
