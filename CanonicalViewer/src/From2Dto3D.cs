/*
 * Maps a pixel of a rendered image back to a point on a mesh, and stores matrices and point lists
 * as text. FromImageToMesh turns the pixel into normalized device coordinates, undoes the given
 * combined matrix at the near and far depths to get a ray, and intersects that ray with the flat
 * triangle array from GetMeshTriangles. Width and Height must match the image the pixels come
 * from. SaveMatrixToFile and LoadMatrixFromFile share one format of four space-separated rows.
 */
using OpenTK;
using System;
using Assimp;
using System.IO;

public class From2Dto3D
{
    public String Type      { get; set; }
    public string OutputDir { get; set; }
    public string FileName  { get; set; }
    public int   Width      { get; set; }
    public int   Height     { get; set; }

    public From2Dto3D(int width, int height, string outputDir = "") // initialize a viewer with width and height of image
    {
        OutputDir = outputDir; Width = width; Height = height;
    }

    public Vector3 FromImageToMesh(uint coordX, uint coordY, Vector3[] mesh_triangles, Matrix4 combinedMatrix) // converts 2D image pixel coords to 3D world coords
    {
        Vector2 pixelCoords = new Vector2(coordX, coordY);
        // Since combinedMatrix takes world points to clip space, its inverse carries device
        // coordinates back into the world.
        Matrix4 inversedMatrix = Matrix4.Invert(combinedMatrix); // get the inverse of the combined matrix
        // With Width 800, x = 0 gives -1, x = 400 gives 0 and x = 800 gives 1; Y is flipped, so
        // pixel row 0 maps to +1 at the top.
        float ndcX =  2.0f * pixelCoords.X / Width - 1.0f;
        float ndcY =  1.0f - 2.0f * pixelCoords.Y / Height;

        Vector4 nearPos = new Vector4(ndcX, ndcY, 0.0f, 1.0f); // preparing vectors to work with ndc (normalized device coords)
        Vector4 farPos  = new Vector4(ndcX, ndcY, 1.0f, 1.0f);

        Vector4 nearPosWorld = Vector4.Transform(nearPos, inversedMatrix); // projecting a point ndc points to the world
        Vector4 farPosWorld = Vector4.Transform(farPos, inversedMatrix);

        // Dividing by W undoes the perspective divide, which a single matrix can't express.
        Vector3 nearIntersect = nearPosWorld.Xyz / nearPosWorld.W;
        Vector3 farIntersect = farPosWorld.Xyz / farPosWorld.W; // converting to cartesian

        Vector3 rayDirection = (-farIntersect + nearIntersect).Normalized();

        Vector3 intersectionPoint = RayMeshIntersectionHelper.RayMeshIntersection(nearIntersect, rayDirection, mesh_triangles);
        return intersectionPoint;
    }

    public static Vector3[] GetMeshTriangles(ref Assimp.Mesh mesh) //gets the mesh's triangle vertices as a flat array
    {
        // The array holds three vertices per face, and the intersection code reads it in groups of
        // three, so faces are expected to be triangles.
        Vector3[] mesh_triangles = new Vector3[mesh.Faces.Count * 3];
        int idx = 0;
        foreach (Face face in mesh.Faces)
        {
            for (int i = 0; i < face.IndexCount; i++)
            {
                int vertexIndex = face.Indices[i];
                mesh_triangles[idx + i] = CanonicalViewer.FromVector(mesh.Vertices[vertexIndex]);
            }
            idx += face.IndexCount;
        }
        return mesh_triangles;
    }

    public static void SaveMatrixToFile(Matrix4 matrix, string filePath)
    {
        using (StreamWriter writer = new StreamWriter(filePath))
        {
            for (int i = 0; i < 4; i++)
            {
                // Numbers use the current culture, which float.Parse in LoadMatrixFromFile also
                // uses, so the round trip holds on one machine.
                writer.WriteLine($"{matrix[i, 0]} {matrix[i, 1]} {matrix[i, 2]} {matrix[i, 3]}");
            }
        }
    }

    public static Matrix4 LoadMatrixFromFile(string filePath)
    {
        float[,] mat = new float[4, 4];
        using (StreamReader reader = new StreamReader(filePath))
        {
            for (int i = 0; i < 4; i++)
            {
                // A missing line or a count other than four values throws, rather than leaving
                // part of the matrix zero.
                string[] values = reader.ReadLine()?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (values == null || values.Length != 4)
                {
                    throw new InvalidDataException("Invalid matrix data format in file.");
                }

                for (int j = 0; j < 4; j++)
                {
                    mat[i, j] = float.Parse(values[j]);
                }
            }
        }
        return new Matrix4(mat[0, 0], mat[0, 1], mat[0, 2], mat[0, 3], mat[1, 0], mat[1, 1], mat[1, 2], mat[1, 3], mat[2, 0], mat[2, 1], mat[2, 2], mat[2, 3], mat[3, 0], mat[3, 1], mat[3, 2], mat[3, 3]);
    }

    public static void Vector3toFile(Vector3?[] result, string filePath)
    {
        using (StreamWriter writer = new StreamWriter(filePath))
        {
            foreach(Vector3? point in result)
            {
                if (point.HasValue)
                {
                    writer.WriteLine($"{point.Value.X} {point.Value.Y} {point.Value.Z}");
                } else
                {
                    // Keeping a line for each missing point means line n always matches entry n of
                    // the input.
                    writer.WriteLine("Nan Nan Nan");
                }
            }
        }
    }
}
