using System;

namespace Telnedex.Exceptions
{
    /// <summary>
    /// A part or tower does not fit the build envelope.
    /// </summary>
    public class BuildLimitException : Exception
    {
        public BuildLimitException(string message) : base(message) { }
    }

    /// <summary>
    /// A native engine call failed.
    /// </summary>
    public class InteropException : Exception
    {
        public InteropException(string message) : base(message) { }
    }

    /// <summary>
    /// The worker can't go on; the service answers with a fatal error.
    /// </summary>
    public class FatalErrorException : Exception
    {
        public FatalErrorException(string message) : base(message) { }
    }
}
