/*
 * Event argument types carry a job id, a progress snapshot, an error, a warning or an abort notice
 * from job processing. An exception covers parameter combinations a printer type does not support.
 * Each argument object holds only readonly fields set by its constructor.
 */
using System;
using Telnedex.Model;

namespace Telnedex
{
    public class JobProcessingEventArgs : EventArgs
    {
        public readonly string JobId;

        public JobProcessingEventArgs(string jobId)
        {
            JobId = jobId;
        }

    }

    public class OperationProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the reference passed in, not a copy, so later changes to that progress object are
        /// visible through it.
        /// </summary>
        public readonly OperationProgressInfo OperationProgress;

        public OperationProgressEventArgs(OperationProgressInfo operationProgress)
        {
            OperationProgress = operationProgress;
        }

    }

    public class ProcessingErrorEventArgs : EventArgs
    {
        public readonly JobOperations Operation;
        public readonly Exception Error;
        public readonly bool Recoverable;

        public ProcessingErrorEventArgs(JobOperations operation, Exception error, bool recoverable)
        {
            Operation = operation;
            Error = error;
            Recoverable = recoverable;
        }
    }

    public class ProcessingWarningEventArgs : EventArgs
    {
        public readonly JobOperations Operation;
        public readonly string Message;

        public ProcessingWarningEventArgs(JobOperations operation, string message)
        {
            Operation = operation;
            Message = message;
        }
    }

    public class ProcessingAbortedEventArgs : EventArgs
    {
        public ProcessingAbortedEventArgs()
        {
        }
    }

    public class NotSupportedParameterCombination : ArgumentException
    {
        public NotSupportedParameterCombination(PrinterType type) : base("Not supported parameter conmination for printer type:" + type) { }
        public NotSupportedParameterCombination(string message, string paramName)
            : base(message, paramName)
        {
        }

        /// <summary>
        /// The printer type's name becomes the exception's parameter name. ToUnmString throws
        /// ArgumentException if no name is found.
        /// </summary>
        public NotSupportedParameterCombination(PrinterType type, string message) : base(message, type.ToUnmString()) { }
    }

}
