/*
 * Stages of a processing run; Idle, being first, is the default value.
 */
namespace DicomToPrint.ViewModels
{
    public enum ProcessingStage
    {
        Idle,
        Validating,
        Processing,
        Error,
        Warning,
        Success
    }
}
