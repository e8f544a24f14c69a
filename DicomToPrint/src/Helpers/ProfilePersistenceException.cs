using System;

namespace DicomToPrint.Helpers
{
    /// <summary>Thrown when a profiles file cannot be written; the previous file stays as it was.</summary>
    [Serializable]
    public sealed class ProfilePersistenceException : Exception
    {
        public ProfilePersistenceException(string message) : base(message) { }

        public ProfilePersistenceException(string message, Exception inner) : base(message, inner) { }
    }
}
