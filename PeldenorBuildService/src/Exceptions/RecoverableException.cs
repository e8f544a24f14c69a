/*
 * Exception type marking failures as recoverable; job callbacks wrap recoverable processing errors
 * and null job results in it.
 */
using System;

namespace PeldenorBuildService.Exceptions
{
    public class RecoverableException : Exception
    {
        public RecoverableException()
        {
        }

        public RecoverableException(string msg) : base(msg)
        {
        }

        public RecoverableException(string msg, Exception e) : base(msg, e)
        {
        }
    }
}
