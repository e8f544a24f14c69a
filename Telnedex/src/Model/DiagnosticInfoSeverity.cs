/*
 * Severity rises from SEVERITY_UNDEFINED 0 to SEVERITY_ERROR 3, so values compare numerically,
 * e.g. WARNING 2 < ERROR 3; the lower-case names alias 1 and 3.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    [ProtoContract]
    public enum DiagnosticInfoSeverity
    {
        SEVERITY_UNDEFINED = 0,
        SEVERITY_INFORMATION = 1,
        SEVERITY_WARNING = 2,
        SEVERITY_ERROR = 3,
        diagnostic_info = SEVERITY_INFORMATION,
        diagnostic_error = SEVERITY_ERROR
    } /* DiagnosticInfoSeverity */

} /* namespace Telnedex.Model */
