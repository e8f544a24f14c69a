/*
 * Defines BoundingBox, a plain class of six public float extents with minimum and maximum per
 * axis. Also defines Mesh, which owns a SceneManagerHandle created with it; Reset does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using SceneCLR;

namespace SimpleVRMLShell
{
    public class BoundingBox
    {
        public float Xmin;
        public float Xmax;
        public float Ymin;
        public float Ymax;
        public float Zmin;
        public float Zmax;
    }
    public class Mesh : IDisposable
    {
        readonly SceneManagerHandle m_scene = new SceneManagerHandle();
        public void Reset()
        {
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the handle; with disposing false nothing runs.
            if (disposing)
            {
                m_scene.Dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
