/*
 * Wraps one disk path behind the shared file interface. The constructor resolves the name once
 * with FileInfo into a short name and an absolute path, and decides once whether the path is a UNC
 * network path, which later makes HasEnoughSpace skip its drive check. Streams open with the
 * buffer size given at construction: output truncates the file and locks it exclusively, while
 * input lets other readers share it. Delete and Length treat a missing file as nothing to do and
 * zero length.
 */
using System;
using System.IO;
using FDMStatusTypes.StatusParsing.Utility;
using NLog;

namespace FDMStatusTypes.FileIO
{
    /**
     * An IInputOutputFile implementation for reading and writing to files.<p>
     * 
     * Note: since this is already buffered following the decorator pattern
     * we should avoid buffering this further.<p>
     */
    public class InputOutputFile : IInputOutputFile
    {
        /// <summary>
        /// Shared by every instance; it records the failures that Delete and IsNetworkFilename
        /// swallow.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Bytes of FileStream buffer used when the constructor is given no size.
        /// </summary>
        public const int DefaultBufSize = 8192;

        private readonly string _name;
        private readonly string _fullname;
        private readonly bool _isNetwork;
        /// <summary>
        /// Passed to every FileStream this object opens.
        /// </summary>
        private readonly int _bufferSize;

        public InputOutputFile (string name, int bufferSize = DefaultBufSize)
        {
            _bufferSize = bufferSize;
            // FileInfo resolves a relative name against the current directory now, so later
            // directory changes do not move the file this object points to.
            var info = new FileInfo(name);
            _name = info.Name;
            _fullname = info.FullName;
            // Worked out once here and reused by every HasEnoughSpace call.
            _isNetwork = IsNetworkFilename(_fullname);
        }

        public override string ToString()
        {
            return _name;
        }

        public string Name { get { return _name; } }

        public string FullName { get { return _fullname; } }

        public string Extension { get { return Path.GetExtension(_name); } }

        /**
         * @see java.io.File#delete()
         */
        public void Delete()
        {
            try
            {
                // A missing file makes Delete a no-op instead of an error.
                if (File.Exists(_fullname))
                {
                    File.Delete(_fullname);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as the file being in use, is logged and swallowed, so callers
                // cannot tell from the call whether the file is gone.
                Logger.Error(e, String.Format("Cant delete file[{0}]", this));
            }
        }

        private static bool IsNetworkFilename(String filename)
        {
            try
            {
                // "\\server\share\a.xml" parses with IsUnc true; "C:\jobs\a.xml" becomes a file
                // URI with IsUnc false.
                var uri = new Uri(filename);
                return uri.IsUnc;
            }
            catch (Exception e)
            {
                Logger.Error(e, String.Format("Cant determine if file is a network or local - assuming local[{0}]", filename));
                // A path Uri cannot parse is treated as local.
                return false;
            }
        }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#hasEnoughSpace(int)
         */
        public bool HasEnoughSpace (int fileSize)
        {
            if (_isNetwork) // too hard to check space remaining - assume true
            {
                return true;
            }
            // For "C:\jobs\a.xml" this gives "C:\", the drive whose free space is checked.
            var pathStr = Path.GetPathRoot(_fullname);
            if (String.IsNullOrEmpty(pathStr)) // can never have infinite alloc size
            {
                return true;
            }
            var drive = new DriveInfo(pathStr);
            // A size below 1 is refused, so 0 or a negative size returns false, as does any size
            // above the drive's free space.
            if (1 > fileSize || fileSize > drive.AvailableFreeSpace)
            {
                return false;
            }
            return true;
        }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#createOutputStream(int)
         */
        public Stream CreateOutputStream(int size)
        {
            // Create truncates an existing file, and the size argument is ignored.
            return new FileStream(_fullname, FileMode.Create, FileAccess.Write, FileShare.None, _bufferSize);
        }

        public void Copy(string path)
        {
            // File.Copy is called without overwrite, so an existing destination makes it throw
            // IOException.
            File.Copy(_fullname, path);
        }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#createInputStream()
         */
        public Stream CreateInputStream()
        {
            // FileShare.Read lets other readers open the file at the same time but keeps writers
            // out while this stream is open.
            return new FileStream(_fullname, FileMode.Open, FileAccess.Read, FileShare.Read, _bufferSize);
        }

        /**
         * @see java.io.File#length()
         */
        public long Length
        {
            get
            {
                // A missing file reports 0 instead of throwing, which also makes Valid false.
                if (!File.Exists(_fullname)) return 0;
                var fi = new FileInfo(_fullname);
                return fi.Length;
            }
        }

        /// <summary>
        /// Both an empty file and a missing one count as not valid.
        /// </summary>
        public bool Valid { get { return Length > 0; } }
    }
}
