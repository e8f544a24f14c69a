/*
 * Base class for wrappers that each own one native handle. A subclass stores the handle in
 * _resource and passes the matching release function to this constructor. Check and Resource throw
 * once the handle is zero. Release runs from Dispose or the finalizer and zeroes the handle
 * afterward, so a later Dispose or finalizer run does nothing.
 */
using System;

namespace PeldenorAPI.Interop
{
    public abstract class NativeResource : IDisposable
    {
        protected NativeResource(Action<IntPtr> releaseResource)
        {
            _releaseResource = releaseResource;
        }

        /// <summary>
        /// Call before any interop operations to make sure no one is being stupid.
        /// </summary>
        protected void Check()
        {
            if (_resource == IntPtr.Zero)
            {
                throw new ArgumentException("Resource is already destroyed");
            }
        }
        
        readonly Action<IntPtr> _releaseResource;
        protected IntPtr _resource  = IntPtr.Zero;

        protected virtual void ReleaseUnmanagedResources()
        {
            if (_resource != IntPtr.Zero)
            {
                _releaseResource(_resource);
                _resource = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Handle to the native resource itself!!
        /// </summary>
        internal IntPtr Resource
        {
            get
            {
                Check();
                return _resource;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            // Release has already happened here, so running the finalizer would only repeat a
            // no-op.
            GC.SuppressFinalize(this);
        }
        
        #region Finalizer
        ~NativeResource()
        {
            ReleaseUnmanagedResources();
        }
        #endregion
        #endregion
    }
}
