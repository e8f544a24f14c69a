/*
 * Signals that a feature needs a particular version, keeping that version both in the
 * invariant-culture message and in a read-only property that callers can inspect.
 */
using System;
using System.Globalization;

namespace Telnedex.Model.Exceptions
{
    public class UnsupportedVersionException : Exception
    {
        private readonly Version _requiredVersion;

        public UnsupportedVersionException(Version requiredVersion)
            : base(String.Format(CultureInfo.InvariantCulture, "Feature requires version [{0}] ", requiredVersion))
        {
            _requiredVersion = requiredVersion;
        }

        public Version RequiredVersion
        {
            get { return _requiredVersion; }
        }
    }
}
