using System;

namespace PeldenorAPI
{
    /// <summary>
    /// Carries an integer result code along with an exception message. The listed codes are zero or
    /// negative, and callers compare Code against these constants.
    /// </summary>
    public class OperationException : Exception
    {
        public const int NONE = 0;
        public const int GENERIC = -1;
        public const int OVERSIZE = -2;
        public const int NO_SLICES = -3;
        public const int NO_SUPPORTS = -4;
        public const int NO_BASE = -5;
        public const int NO_ROADS = -6;
        public const int LOAD_FAILURE = -7;
        public const int PARAMETERS_FAILURE = -8;
        public const int OPERATION_CANCELLED = -9;
        public const int DOES_NOT_FIT = -10;
        public const int STABILIZER_ERROR = -11;
        public const int STABILIZER_WARNING = -12;
        public const int HAS_DIAGNOSTIC_INFO = -13;
        public const int ANCHOR_PIN_ERROR = -14;
        public const int ANCHOR_PIN_WARNING = -15;

        private readonly int _code;
        private readonly string _errorDetails;

        /// <summary>
        /// Stores the message twice: as Exception.Message through the base constructor and as
        /// Details.
        /// </summary>
        public OperationException(int code, string message) : base(message)
        {
            _code = code;
            _errorDetails = message;
        }

        /// <summary>
        /// Details stays null here, and Message is the framework's default text because no message
        /// reaches the base class.
        /// </summary>
        public OperationException(int code)
        {
            _code = code;
        }

        public int Code => _code;
        public string Details => _errorDetails;
    }
}
