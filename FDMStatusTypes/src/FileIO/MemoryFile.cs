/*
 * Keeps a named file's contents in a byte array so callers can use the same stream interface as
 * disk files without touching the disk. CreateOutputStream replaces the array wholesale,
 * CreateInputStream reads it, Copy writes it to disk and Delete drops it. Until data exists,
 * reading throws, Copy does nothing and Length is 0.
 */
using System;
using System.IO;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.FileIO
{
    /**
     * An IInputOutputFile implementation for reading and writing to memory.<p>
     * 
     * Note: since this is already buffered following the decorator pattern
     * we should avoid buffering this further.<p>
     */
    public class MemoryFile : IInputOutputFile
    {
        private readonly string _name;
        /// <summary>
        /// Null means the file has no contents yet or was deleted.
        /// </summary>
        private byte[] _data;

        public MemoryFile(String name) : this(name, null)
        {
        }

        public MemoryFile(String name, byte[] bytes)
        {
            _name = name;
            _data = bytes;
            // The name is checked after the fields are set; a name FileUtils reports as invalid
            // throws ArgumentException.
            if (FileUtils.IsInvalidFileName(name))
            {
                throw new ArgumentException("Invalid file name:"+name);
            }
        }

        public string Name { get { return _name; } }

        public string FullName { get { return _name; } }

        public override string ToString()
        {
            return _name;
        }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#createInputStream()
         */
        public Stream CreateInputStream()
        {
            CheckData();
            // The stream is a read-only view over the same array, not a copy of it.
            return new MemoryStream(_data, false);
        }

        private void CheckData()
        {
            if (_data == null)
            {
                throw new ArgumentException("No Data available for:"+this);
            }
        }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#createOutputStream(int)
         */
        public Stream CreateOutputStream(int size)
        {
            if (size < 0)
            {
                throw new ArgumentException("invalid size for:" + this);
            }
            // Each call discards the previous contents; a size of 0 gives an empty array and so an
            // invalid file.
            _data = new byte[size];
            // The stream cannot grow past size, and writing beyond it throws
            // NotSupportedException; Length reports size however many bytes were written.
            return new MemoryStream(_data, true);
        }

        public void Copy(string path)
        {
            if (_data == null)
            {
                return;
            }

            // WriteAllBytes overwrites any existing file at path.
            File.WriteAllBytes(path, _data);
        }

        public long Length { get { return (_data == null) ? 0 : _data.Length; } }

        public string Extension { get { return Path.GetExtension(_name); } }

        /**
         * @see java.io.File#delete()
         */
        public void Delete()
        {
            _data = null;
        }

        public bool Valid { get { return Length > 0; } }

        /**
         * @see FDMStatusTypes.FileIO.IOutputFile#hasEnoughSpace(int)
         */
        public bool HasEnoughSpace(int fileSize)
        {
            // Memory is treated as having no limit, so every size is accepted.
            return true;
        }
    }
}
