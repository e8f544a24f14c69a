/*
 * Signals that a named mutex is already held by some process.
 */
using System;

namespace JobManager.Logic.Utils.Mutexes
{
    public class MutexAlreadyRegisteredException : Exception
    {
        public MutexAlreadyRegisteredException(string message)
            : base(message)
        {
        }
    }
}
