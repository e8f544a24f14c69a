// Stand-in for AssimpNet (not served by a registry): imports the OBJ and STL (ASCII or binary)
// files the code reads into a scene of one triangle mesh, triangulating polygons and generating
// smooth normals as the post-process steps ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Assimp.Configs;

namespace Assimp
{
    [Flags]
    public enum PostProcessSteps
    {
        None = 0,
        Triangulate = 0x8,
        GenerateSmoothNormals = 0x40
    }

    public static class PostProcessPreset
    {
        /// <summary>
        /// This stub's preset holds only triangulation and smooth normals; AssimpNet's preset of
        /// this name also joins identical vertices, computes tangent space, optimizes meshes and
        /// more.
        /// </summary>
        public const PostProcessSteps TargetRealTimeMaximumQuality = PostProcessSteps.Triangulate | PostProcessSteps.GenerateSmoothNormals;
    }

    public class AssimpContext
    {
        private float smoothingAngle = 175f;

        public void SetConfig(NormalSmoothingAngleConfig config)
        {
            smoothingAngle = config.Value;
        }

        public Scene ImportFile(string file, PostProcessSteps postProcessFlags)
        {
            var extension = Path.GetExtension(file).ToLowerInvariant();
            List<Vector3D> positions;
            List<int[]> faces;
            if (extension == ".obj")
            {
                ReadObj(file, out positions, out faces);
            }
            else if (extension == ".stl")
            {
                ReadStl(file, out positions, out faces);
            }
            else
            {
                // Only OBJ and STL are read, and any other format throws NotSupportedException;
                // AssimpNet imports many more formats and reports a failed import as an
                // AssimpException.
                throw new NotSupportedException("Unsupported file format: " + file);
            }

            // Every file becomes one mesh with no materials, tagged Triangle even when polygons
            // are kept without Triangulate. AssimpNet's importers can yield several meshes with
            // materials and set primitive types from the faces they hold.
            var mesh = new Mesh(Path.GetFileNameWithoutExtension(file), PrimitiveType.Triangle);
            mesh.Vertices.AddRange(positions);
            foreach (var face in faces)
            {
                if (postProcessFlags.HasFlag(PostProcessSteps.Triangulate) && face.Length > 3)
                {
                    for (int i = 1; i + 1 < face.Length; i++)
                    {
                        mesh.Faces.Add(new Face(new[] { face[0], face[i], face[i + 1] }));
                    }
                }
                else
                {
                    mesh.Faces.Add(new Face(face));
                }
            }
            if (postProcessFlags.HasFlag(PostProcessSteps.GenerateSmoothNormals))
            {
                GenerateSmoothNormals(mesh, smoothingAngle);
            }

            var scene = new Scene { RootNode = new Node(Path.GetFileName(file)) };
            scene.Meshes.Add(mesh);
            scene.RootNode.MeshIndices.Add(0);
            return scene;
        }

        private static void ReadObj(string file, out List<Vector3D> positions, out List<int[]> faces)
        {
            positions = new List<Vector3D>();
            faces = new List<int[]>();
            foreach (var line in File.ReadLines(file))
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                if (parts[0] == "v")
                {
                    positions.Add(new Vector3D(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                }
                else if (parts[0] == "f")
                {
                    // "f 1 2 3", "f 1/1 2/2 3/3" or "f 1//1 ..."; negative indices count back from the last vertex.
                    int count = positions.Count;
                    faces.Add(parts.Skip(1).Select(corner =>
                    {
                        int index = int.Parse(corner.Split('/')[0], CultureInfo.InvariantCulture);
                        return index < 0 ? count + index : index - 1;
                    }).ToArray());
                }
            }
        }

        private static void ReadStl(string file, out List<Vector3D> positions, out List<int[]> faces)
        {
            positions = new List<Vector3D>();
            faces = new List<int[]>();
            var bytes = File.ReadAllBytes(file);
            // A binary STL is an 80-byte header, a triangle count, and 50 bytes per triangle.
            bool binary = bytes.Length >= 84 && 84 + 50L * BitConverter.ToUInt32(bytes, 80) == bytes.Length;
            if (binary)
            {
                uint count = BitConverter.ToUInt32(bytes, 80);
                for (int t = 0; t < count; t++)
                {
                    int offset = 84 + t * 50 + 12;
                    for (int v = 0; v < 3; v++, offset += 12)
                    {
                        positions.Add(new Vector3D(BitConverter.ToSingle(bytes, offset), BitConverter.ToSingle(bytes, offset + 4), BitConverter.ToSingle(bytes, offset + 8)));
                    }
                    faces.Add(new[] { t * 3, t * 3 + 1, t * 3 + 2 });
                }
                return;
            }
            var corners = new List<int>();
            foreach (var line in Encoding.ASCII.GetString(bytes).Split('\n'))
            {
                var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4 && parts[0] == "vertex")
                {
                    corners.Add(positions.Count);
                    positions.Add(new Vector3D(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                }
                else if (parts.Length > 0 && parts[0] == "endloop")
                {
                    faces.Add(corners.ToArray());
                    corners.Clear();
                }
            }
        }

        /// <summary>
        /// Each vertex's normal is the sum of the normals of its faces whose angle to the vertex's
        /// first face is within the smoothing angle, scaled to unit length.
        /// </summary>
        private static void GenerateSmoothNormals(Mesh mesh, float smoothingAngle)
        {
            var faceNormals = mesh.Faces.Select(face =>
            {
                var n = Vector3D.Cross(mesh.Vertices[face.Indices[1]] - mesh.Vertices[face.Indices[0]], mesh.Vertices[face.Indices[2]] - mesh.Vertices[face.Indices[0]]);
                n.Normalize();
                return n;
            }).ToList();
            var firstFaceNormal = new Vector3D?[mesh.VertexCount];
            var normals = new Vector3D[mesh.VertexCount];
            double minCos = Math.Cos(smoothingAngle * Math.PI / 180.0);
            for (int f = 0; f < mesh.FaceCount; f++)
            {
                foreach (var index in mesh.Faces[f].Indices)
                {
                    var first = firstFaceNormal[index] ?? (firstFaceNormal[index] = faceNormals[f]).Value;
                    if (first.X * faceNormals[f].X + first.Y * faceNormals[f].Y + first.Z * faceNormals[f].Z >= minCos)
                    {
                        normals[index] += faceNormals[f];
                    }
                }
            }
            mesh.Normals.Clear();
            foreach (var normal in normals)
            {
                var n = normal;
                n.Normalize();
                mesh.Normals.Add(n);
            }
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}

namespace Assimp.Configs
{
    public class NormalSmoothingAngleConfig
    {
        public NormalSmoothingAngleConfig(float maxAngle)
        {
            Value = maxAngle;
        }

        public float Value { get; private set; }
    }
}
