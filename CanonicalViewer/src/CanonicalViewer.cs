using Assimp;
using Assimp.Configs;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

public class CanonicalViewer : GameWindow
{
    private Vector3 m_sceneCenter;
    private const float m_scaleFactor = 0.0125f;

    public string OutputDir { get; set; }
    public bool UpAndDown   { get; set; }

    public CanonicalViewer(int Width, int Height, bool upAndDown = false, string outDir = "") : base(Width, Height, new OpenTK.Graphics.GraphicsMode(), "Canonical Viewer")
    {
        UpAndDown = upAndDown;
        OutputDir = outDir;
    }

    /// <summary>
    /// Imports the file, centres the camera on its bounding box, draws it and, when OutputDir is
    /// non-empty, writes "_up" PNG and matrix files there. Returns the modelview matrix (translate,
    /// scale, look-at) used for the last pass.
    /// </summary>
    public Matrix4 Render(string fileName) // gets .obj file as parameter and returns up jaw matrix
    {
        AssimpContext importer = new AssimpContext();
        importer.SetConfig(new NormalSmoothingAngleConfig(66.0f));
        Scene scene = importer.ImportFile(fileName, PostProcessPreset.TargetRealTimeMaximumQuality);

        ComputeBoundingBox(scene);
        Matrix4 UpEyeMatrix = new Matrix4();
        int num_iterations = UpAndDown ? 2 : 1;
        // This overrides the UpAndDown choice, so only the upper pass (i == 0) is ever drawn and
        // saved.
        num_iterations = 1;
        for (int i = 0; i < num_iterations; i++)
        {
            SetView(); // sets the camera in a 3d world in a specified mode
            UpEyeMatrix = SetModel(i);
            RenderMesh(scene); // renders the mesh

            // An empty OutputDir means render only and write nothing.
            if (OutputDir != "")
            {
                String tag = (i == 0) ? "_up" : "_down";
                string imagePath = OutputDir + "/denture_image" + tag + ".png";
                SavePng(imagePath);
                From2Dto3D.SaveMatrixToFile(UpEyeMatrix, OutputDir + "/denture_matrix" + tag + ".txt");
            }
        }
        return UpEyeMatrix;
    }

    /// <summary>
    /// Renders each scene in turn from the upper view and saves it as saveDir/prefix plus its list
    /// index and ".png". The returned matrices line up index-for-index with the input list.
    /// </summary>
    public List<Matrix4> Render(List<Scene> dentures_scene, string saveDir, string prefix)
    {
        List<Matrix4> UpEyeMatrics = new List<Matrix4>();
        String imagePathPrefix = saveDir + "/" + prefix;
        int i = 0;
        foreach (Scene dentures in dentures_scene)
        {
            ComputeBoundingBox(dentures);
            SetView(); // sets the camera in a 3d world in a specified mode
            Matrix4 UpEyeMatrix = SetModel(0);
            RenderMesh(dentures); // renders the mesh

            string imagePath = imagePathPrefix + i.ToString() + ".png";
            // Any image left at that path is deleted before the new one is written.
            if(File.Exists(imagePath)) File.Delete(imagePath);
            SavePng(imagePath);
            UpEyeMatrics.Add(UpEyeMatrix);
            i++;
        }
        return UpEyeMatrics;
    }

    /// <summary>
    /// Sets m_sceneCenter to the middle of the axis-aligned box around every vertex of every mesh.
    /// A scene with no vertices leaves min at 1e10 and max at -1e10, so the centre becomes (0,0,0).
    /// </summary>
    private void ComputeBoundingBox(Scene in_scene)
    {
        // Find the scene's bounding box
        Vector3 min = new Vector3(1e10f, 1e10f, 1e10f);
        Vector3 max = new Vector3(-1e10f, -1e10f, -1e10f);
        for (int iMesh = 0; iMesh < in_scene.MeshCount; iMesh++)
        {
            Assimp.Mesh mesh = in_scene.Meshes[iMesh];
            for (int i = 0; i < mesh.VertexCount; i++)
            {
                Vector3 vertex = FromVector(mesh.Vertices[i]);
                min.X = Math.Min(min.X, vertex.X);
                min.Y = Math.Min(min.Y, vertex.Y);
                min.Z = Math.Min(min.Z, vertex.Z);
                max.X = Math.Max(max.X, vertex.X);
                max.Y = Math.Max(max.Y, vertex.Y);
                max.Z = Math.Max(max.Z, vertex.Z);
            }
        }
        m_sceneCenter.X = (min.X + max.X) / 2.0f;
        m_sceneCenter.Y = (min.Y + max.Y) / 2.0f;
        m_sceneCenter.Z = (min.Z + max.Z) / 2.0f;
    }

    private void SetView() //setting the camera in a 3d world
    {
        // set graphics modes
        SetViewProperties();
        // Clearing happens inside SetViewProperties, so every render starts from an empty colour
        // and depth buffer.
        GL.Viewport(0, 0, this.Width, this.Height);  // x,y,w,h
        
        // setting perspective modes
        float AspectRatio = Width / (float)Height;  // 4/3, 8/6, 16/9 =1.77 =300/169
        // The 45 degree vertical field of view and the 1..100 depth range must stay the same as
        // when the saved matrices were made. The pixel-to-mesh mapping uses a combined matrix
        // built from these values.
        Matrix4 perpsective = Matrix4.CreatePerspectiveFieldOfView(MathHelper.PiOver4 //for   fovy
                                                                , AspectRatio // aspect ratio
                                                                , 1              // zNear
                                                                , 100);         // zFar

        // set the rendering mode to "projection"
        GL.MatrixMode(MatrixMode.Projection);  // apply in projection space
        GL.LoadMatrix(ref perpsective);  // apply projection (identity? for the model)
    }
    private void SetViewProperties()
    {
        GL.ClearColor(Color.CornflowerBlue);  // color given for unseen objects
        GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        GL.Enable(EnableCap.Lighting); // lighting: 2896
        GL.Enable(EnableCap.Light0);  // use light: 16384 .lighting&light should enable
        GL.Enable(EnableCap.DepthTest);  // 2929
        GL.Enable(EnableCap.Normalize);   // 2977
        GL.FrontFace(FrontFaceDirection.Ccw); // 2305
    }

    /// <summary>
    /// Builds the modelview as translate, then scale, then look-at. OpenTK multiplies row vectors,
    /// so a vertex is centred first, scaled second and viewed last. For i == 0 the eye sits at z =
    /// 2.5 with +Y up. Any other i puts it at z = -2.5 with -Y up.
    /// </summary>
    private Matrix4 SetModel(int i) // translate and scale an object ('matrix' is unchanged in memory)
    {
        // set the rendering mode to "modelview"
        GL.MatrixMode(MatrixMode.Modelview);  //operate in modelview space (model space and world space considered together)

        // upper or lower jaw
        int upOrDown = (i == 0) ? 1 : -1; // set up/down direction in which jaw is facing
        float scan_distance = (i == 0) ?  2.5f : -2.5f; // set scan distance (above/below)

        // Viewer
        Matrix4 viewer = Matrix4.LookAt(0, 0, scan_distance, 0, 0, 0, 0, upOrDown, 0); //eye (0,0,scan_distance, scanner can move along z dim) center (0,0,0) up (0,upOrDown,0)

        // Scale
        Matrix4 scaler = Matrix4.CreateScale(m_scaleFactor); // scale object 0.0125

        // Translation
        Matrix4 translator = Matrix4.CreateTranslation(-m_sceneCenter); // translate sceneCenter to (0,0,0)
        // The order matters. Scaling before translating would move the centre by only 0.0125 of
        // its offset. A 40-unit-wide scan becomes 0.5 units, which fits well inside the near/far
        // range of 1..100 at distance 2.5.
        Matrix4 ViewScalTran = translator * scaler * viewer;
        GL.LoadMatrix(ref ViewScalTran);
        return ViewScalTran;
    }

    // Renders imported denture mesh
    private void RenderMesh(Scene denture_scene)
    {
        // Assimp matrices are row-major with the translation in the fourth column. The transpose
        // moves it into the layout that GL.MultMatrix expects. Only the root node's transform is
        // applied to all meshes.
        Matrix4 mat = FromMatrix(denture_scene.RootNode.Transform);
        mat.Transpose();
        // The matrix is pushed here but never popped. Each call reloads the modelview in SetModel,
        // so the stack does not build up across passes.
        GL.PushMatrix();
        GL.MultMatrix(ref mat);
        for (int m = 0; m < denture_scene.MeshCount; m++)
        {
            Mesh mesh = denture_scene.Meshes[m];
            foreach (Face face in mesh.Faces)
            {
                // Each face is sent as its own triangle batch. The import preset triangulates, so
                // IndexCount is 3.
                GL.Begin(BeginMode.Triangles);
                for (int i = 0; i < face.IndexCount; i++)
                {
                    int idx = face.Indices[i];
                    if (mesh.HasNormals)
                    {
                        Vector3 normal = FromVector(mesh.Normals[idx]);
                        GL.Normal3(normal);
                    }
                    Vector3 vertex = FromVector(mesh.Vertices[idx]);
                    GL.Vertex3(vertex);
                }
                GL.End();
            }
        }
    }

    // Save to Png
    private void SavePng(string savePath)
    {
        using (Bitmap _bmp = new Bitmap(this.Width, this.Height))
        {
            BitmapData data = _bmp.LockBits(new Rectangle(0, 0, this.Width, this.Height),
                ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // GL reads rows from the bottom up in BGRA order. That matches the byte layout of
            // Format32bppArgb on little-endian systems.
            GL.ReadPixels(0, 0, this.Width, this.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
            _bmp.UnlockBits(data);
            // Rotate180FlipX is the same as a vertical flip. It puts row 0 at the top so image
            // pixels match screen orientation.
            _bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
        
            string directoryPath = Path.GetDirectoryName(savePath);
            // Creates the target folder if it is missing. If it already exists, nothing happens.
            Directory.CreateDirectory(directoryPath);
            _bmp.Save(savePath, ImageFormat.Png);
        }
    }

    // Assimp to OpenTK3 conversion type 
    private Matrix4 FromMatrix(Matrix4x4 mat)
    {
        return new Matrix4(mat.A1, mat.A2, mat.A3, mat.A4,
                           mat.B1, mat.B2, mat.B3, mat.B4,
                           mat.C1, mat.C2, mat.C3, mat.C4,
                           mat.D1, mat.D2, mat.D3, mat.D4);
    }

    public static Vector3 FromVector(Vector3D vec)
    {
        Vector3 result;
        result.X = vec.X;
        result.Y = vec.Y;
        result.Z = vec.Z;
        return result;
    }
}
