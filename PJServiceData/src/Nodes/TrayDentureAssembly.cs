using System;
using System.Collections.Generic;
using Assimp;
using OpenTK;

namespace PJService.Data.Nodes
{
    /// <summary>
    /// Class that represents a denture structure.
    /// </summary>
    public class TrayDentureAssembly
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TrayDentureAssembly"/> class.
        /// </summary>
        public TrayDentureAssembly(string name, float[][] toShells)
        {
            Name = name;
            TransformToShells = toShells;

            // Both dictionaries are keyed by tooth model id and filled together by AddShell, so
            // they always hold the same set of keys.
            TeethShells = new Dictionary<string, Vector3[]>();
            TeethShellsIsBridged = new Dictionary<string, bool>();

            // AssemblyTris must be assigned before BuildAssemblyScene is called, or it throws on
            // the null list.
            AssemblyTris = null;
            AssemblyScene = null;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the to shells.
        /// </summary>
        public float[][] TransformToShells
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the assembly triangles.
        /// </summary>
        public List<List<List<double>>> AssemblyTris
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the teeth shells.
        /// </summary>
        public Dictionary<string, Vector3[]> TeethShells;

        /// <summary>
        /// Gets or sets the teeth shells is bridged.
        /// </summary>
        public Dictionary<string, bool> TeethShellsIsBridged;

        /// <summary>
        /// Gets or sets the assembly scene.
        /// </summary>
        public Scene AssemblyScene
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a shell.
        /// </summary>
        /// <param name="id">The UUID of a tooth model.</param>
        /// <param name="minX">The minimum X of tooth model.</param>
        /// <param name="minY">The minimum Y of tooth model.</param>
        /// <param name="minZ">The minimum Z of tooth model.</param>
        /// <param name="maxX">The maximum X of tooth model.</param>
        /// <param name="maxY">The maximum Y of tooth model.</param>
        /// <param name="maxZ">The maximum Z of tooth model.</param>
        /// <param name="isBridged">Indicates if the tooth model is bridged.</param>
        public void AddShell(string id, float minX, float minY, float minZ, float maxX, float maxY, float maxZ, bool isBridged)
        {
            // Element 0 holds the minimum corner and element 1 the maximum corner of the tooth's
            // bounding box.
            Vector3[] minMax = {new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ)};
            // The indexer overwrites, so adding the same id twice keeps only the last box and
            // bridged flag.
            TeethShells[id] = minMax;
            TeethShellsIsBridged[id] = isBridged;
        }

        /// <summary>
        /// Construct teeth assembly from tool paths.
        /// </summary>
        public void BuildAssemblyScene()
        {
            AssemblyScene = new Scene();
            AssemblyScene.RootNode = new Node("RootNode");

            Mesh mesh = new Mesh("", PrimitiveType.Triangle);

            // Each triangle gets three vertices of its own, with none shared, so a mesh of N
            // triangles has 3N vertices, e.g. 4 triangles give 12 vertices and faces (0,1,2) …
            // (9,10,11).
            for (int triIndex = 0; triIndex < AssemblyTris.Count; triIndex++)
            {
                int indxStart = mesh.Vertices.Count;
                for (int vertIndex = 0; vertIndex < 3; vertIndex++)
                {
                    List<double> v = AssemblyTris[triIndex][vertIndex];
                    // Each triangle entry must hold at least three points of at least three
                    // coordinates, and the doubles are narrowed to float.
                    Vector3D vertex = new Vector3D((float)v[0], (float)v[1], (float)v[2]);

                    mesh.Vertices.Add(vertex);
                }

                Face face = new Face(new[] { indxStart, indxStart + 1, indxStart + 2 });
                mesh.Faces.Add(face);
            }

            // Normals must be computed after all faces exist and before the mesh joins the scene,
            // since they are indexed by vertex.
            CalculateNormals(mesh);

            AssemblyScene.Meshes.Add(mesh);

            Node child = new Node("Node0");
            // Index 0 refers to the single mesh just added to AssemblyScene.Meshes.
            child.MeshIndices.Add(0);
            AssemblyScene.RootNode.Children.Add(child);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calculates the normals.
        /// </summary>
        /// <param name="mesh">The mesh.</param>
        private static void CalculateNormals(Mesh mesh)
        {
            Vector3D[] normals = new Vector3D[mesh.VertexCount];

            for (int faceIndex = 0; faceIndex < mesh.FaceCount; faceIndex++)
            {
                Face currentFace = mesh.Faces[faceIndex];
                if (currentFace.IndexCount == 3)
                {
                    Vector3D a = mesh.Vertices[currentFace.Indices[0]];
                    Vector3D b = mesh.Vertices[currentFace.Indices[1]];
                    Vector3D c = mesh.Vertices[currentFace.Indices[2]];

                    Vector3D vectorAb = b - a;
                    Vector3D vectorAc = c - a;
                    // The cross product of AB and AC points by the right-hand rule, so the
                    // triangle's winding order sets the normal's direction.
                    Vector3D normalFace = Vector3D.Cross(vectorAb, vectorAc);

                    // A degenerate triangle whose corners are collinear has a zero cross product,
                    // and normalizing it gives no usable direction.
                    normalFace.Normalize();

                    // Each normalized face normal adds with equal weight to each of its vertices,
                    // so large and small faces count the same.
                    normals[currentFace.Indices[0]] += normalFace;
                    normals[currentFace.Indices[1]] += normalFace;
                    normals[currentFace.Indices[2]] += normalFace;
                }
            }

            for (int vertexIndex = 0; vertexIndex < mesh.VertexCount; vertexIndex++)
            {
                // Because vertices are not shared, each one gets a single face normal here, so the
                // mesh shades flat.
                normals[vertexIndex].Normalize();
            }

            for (int vertexIndex = 0; vertexIndex < mesh.VertexCount; vertexIndex++)
            {
                mesh.Normals.Add(normals[vertexIndex]);
            }
        }

        #endregion
    }
}
