/*
 * Holds a major.minor version, compares versions by major and then minor, and decides from the
 * numbers whether image support could exist. Two static values mark a version range that can be
 * tested with the same comparison.
 */
using System;
using System.Globalization;
using NLog;

namespace Telnedex.Structs
{
    public struct CmbVersion : IComparable<CmbVersion>
    {
        public static readonly CmbVersion MinVWRFVersion = new CmbVersion(9, 8);
        public static readonly CmbVersion MaxVWRFVersion = new CmbVersion(9, 9);

        readonly int _major;
        readonly int _minor;
        public CmbVersion(int major, int minor)
        {
            _major = major;
            _minor = minor;
        }

        public override string ToString()
        {

            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", _major, _minor);
        }

        public int Major => _major;

        public int Minor => _minor;

        public bool SupportsCMBImages => CouldSupportCMBImages(_major, _minor);

        /// <summary>
        /// True above 9.4: 9.5 and 10.0 qualify, while 9.4 and 8.9 do not.
        /// </summary>
        public static bool CouldSupportCMBImages(int major, int minor) => (major > 9 || major == 9 && minor > 4);

        /// <summary>
        /// Example: 9.8 against 9.10 has equal majors and 8 below 10, so it returns -1. The minor
        /// is an integer, not a decimal fraction.
        /// </summary>
        public int CompareTo(CmbVersion version)
        {
            if (Major == version.Major)
            {
                if (Minor == version.Minor)
                {
                    return 0;
                }
                if (Minor > version.Minor)
                {
                    return 1;
                }
                return -1;
            }

            if (Major > version.Major)
            {
                return 1;
            }

            return -1;
        }
    }
}
