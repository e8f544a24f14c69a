/*
 * Exception raised when STL tokens run out or are not the expected keyword.
 */
using System;

namespace StlUtilities.STL
{
    [Serializable]
    public class InvalidStlFormatException : Exception
    {
        public InvalidStlFormatException(string message)
            : base(message)
        {
        }
    }
}
