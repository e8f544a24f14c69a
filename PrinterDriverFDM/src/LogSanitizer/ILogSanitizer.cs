/*
 * Sanitizes a job log into resultFile using the given watermark.
 */
namespace PrinterDriverFDM.LogSanitizer
{
    public interface ILogSanitizer
    {
        SanitizedJobLogFile Sanitize(string joblogFilename, string watermark, string resultFile);
    }
}
