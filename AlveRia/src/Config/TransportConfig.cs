/*
 * Writes config text to a file and keeps that file's handle referenced while the process publishes
 * it. The constructor truncates and rewrites the file in UTF-8, then adds a reference to the
 * handle so it outlives the disposed stream. StopSharing releases and closes the handle and
 * deletes the file on Mono. It is also hooked to the app domain's ProcessExit and DomainUnload
 * events so it runs at shutdown.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32.SafeHandles;
using NLog;

namespace AlveRia.Config
{
    public class TransportConfig
    {
        protected static readonly Logger Logger = NLog.LogManager.GetLogger("TransportConfig");
        private readonly string _path;
        private AppDomain _domain;
        private readonly SafeFileHandle _handle;
        private bool _added;

        public TransportConfig(string fileName, string contents)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new Exception("Invalid file name");
            }
            if (string.IsNullOrWhiteSpace(contents))
            {
                throw new Exception($"Invalid content for:{fileName}");
            }
            _path = fileName;

            // Encodes as UTF-8 without a byte-order mark. The second argument makes invalid
            // characters, such as lone surrogates, throw instead of being replaced.
            var contentBytes = new UTF8Encoding(false, true).GetBytes(contents);
            // DeleteOnClose removes the file once the last handle closes, so the published ports
            // exist on disk only while the process holds the handle. Mono deletes such a file as
            // soon as the stream is disposed, so there it is written plainly and StopSharing
            // deletes it.
            var deleteOnClose = Util.Util.IsRunningOnMono() ? FileOptions.None : FileOptions.DeleteOnClose;
            // The share flags let other processes open, write or delete the file while it is held.
            // OpenOrCreate together with SetLength(0) replaces any earlier content.
            using (var fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read | FileShare.Write | FileShare.Delete, contentBytes.Length, FileOptions.WriteThrough | deleteOnClose | FileOptions.SequentialScan))
            {
                fs.SetLength(0);
                fs.Write(contentBytes, 0, contentBytes.Length);
                _handle = fs.SafeFileHandle;
                // The added reference keeps the OS handle open when fs is disposed at the end of
                // the using block. _added records it so StopSharing releases it only once.
                _handle.DangerousAddRef(ref _added);
                if (!_added)
                {
                    throw new Exception($"Unable to keep config for a lifespan of application:{fileName}");
                }
            }

            // Captured so the same domain's events can be removed later. OnStopSharing clears it,
            // after which register and unregister calls do nothing.
            _domain = AppDomain.CurrentDomain;
            RegisterEvents();
        }

        /// <summary>
        /// On repeated calls _added is already false, so the release is skipped. Errors are logged,
        /// not thrown.
        /// </summary>
        public void StopSharing()
        {
            try
            {
                UnregisterEvents();
                if (_added)
                {
                    _added = false;
                    _handle.DangerousRelease();
                }
                // Closing after the release lets the reference count reach zero, which closes the
                // file and, off Mono, triggers DeleteOnClose.
                if (!_handle.IsInvalid && !_handle.IsClosed)
                {
                    _handle.Close();
                }
                if (Util.Util.IsRunningOnMono())
                {
                    File.Delete(_path);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error disposing transport config:" + _path);
            }
        }
        private void RegisterEvents()
        {
            if (_domain == null)
            {
                return;
            }
            try
            {
                _domain.ProcessExit += OnStopSharing;
                _domain.DomainUnload += OnStopSharing;
            }
            catch (Exception ex)
            {
                Logger.Warn("Error setting up config termination events." + ex.Message);
            }
        }
        private void UnregisterEvents()
        {
            if (_domain == null)
            {
                return;
            }
            try
            {
                _domain.DomainUnload -= OnStopSharing;
                _domain.ProcessExit -= OnStopSharing;
            }
            catch (Exception ex)
            {
                Logger.Warn("Error removing termination events." + ex.Message);
            }
        }
        /// <summary>
        /// Runs at process exit or domain unload. The finally block clears _domain even if
        /// StopSharing throws.
        /// </summary>
        private void OnStopSharing(object sender, EventArgs args)
        {
            try
            {
                StopSharing();
            }
            finally
            {
                _domain = null;
            }
        }
    }
}
