// Stand-in for AssimpNet (not served by a registry): the scene graph types, a scene's node tree and
// its triangle meshes.
using System;
using System.Collections.Generic;

namespace Assimp
{
    public enum PrimitiveType
    {
        Point = 1,
        Line = 2,
        Triangle = 4,
        Polygon = 8
    }

    /// <summary>
    /// This Scene holds only the node tree and meshes; AssimpNet's Scene also carries materials,
    /// textures, animations, lights and cameras.
    /// </summary>
    public class Scene
    {
        public Node RootNode { get; set; }
        public List<Mesh> Meshes { get; } = new List<Mesh>();
        public int MeshCount { get { return Meshes.Count; } }
    }

    public class Node
    {
        public Node(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public List<Node> Children { get; } = new List<Node>();
        public List<int> MeshIndices { get; } = new List<int>();
        public Matrix4x4 Transform { get; set; } = Matrix4x4.Identity;
    }

    /// <summary>
    /// This Mesh has no texture coordinates, tangents, vertex colors, bones or material index, all
    /// of which AssimpNet's Mesh has.
    /// </summary>
    public class Mesh
    {
        public Mesh(string name, PrimitiveType primitiveType)
        {
            Name = name;
            PrimitiveType = primitiveType;
        }

        public string Name { get; set; }
        public PrimitiveType PrimitiveType { get; set; }
        public List<Vector3D> Vertices { get; } = new List<Vector3D>();
        public List<Vector3D> Normals { get; } = new List<Vector3D>();
        public List<Face> Faces { get; } = new List<Face>();
        public int VertexCount { get { return Vertices.Count; } }
        public int FaceCount { get { return Faces.Count; } }
        public bool HasNormals { get { return Normals.Count > 0 && Normals.Count == Vertices.Count; } }
    }

    public class Face
    {
        public Face(int[] indices)
        {
            Indices = new List<int>(indices);
        }

        public List<int> Indices { get; private set; }
        public int IndexCount { get { return Indices.Count; } }
    }

    public struct Vector3D
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>Scales to unit length; a zero vector stays zero.</summary>
        public void Normalize()
        {
            float length = Length();
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public static Vector3D Cross(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
    }

    /// <summary>Row-major 4x4 matrix: A1..A4 is the first row, the translation in the fourth column.</summary>
    public struct Matrix4x4
    {
        public float A1, A2, A3, A4;
        public float B1, B2, B3, B4;
        public float C1, C2, C3, C4;
        public float D1, D2, D3, D4;

        public static Matrix4x4 Identity
        {
            get { return new Matrix4x4 { A1 = 1, B2 = 1, C3 = 1, D4 = 1 }; }
        }
    }
}
