/*
 * Declares the delegate types for job events: processing, operation progress, errors, warnings and
 * aborts, each receiving the sender and its own event-args type.
 */
namespace Telnedex
{
    public delegate void JobProcessingEventHandler(object sender, JobProcessingEventArgs e);
    public delegate void OperationProgressEventHandler(object sender, OperationProgressEventArgs e);
    public delegate void ProcessingErrorEventHandler(object sender, ProcessingErrorEventArgs e);
    public delegate void ProcessingWarningEventHandler(object sender, ProcessingWarningEventArgs e);
    public delegate void ProcessingAbortedEventHandler(object sender, ProcessingAbortedEventArgs e);
}
