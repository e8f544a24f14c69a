using NLog;
using Telnedex.Model;
using System;
using System.Collections.Generic;
namespace PeldenorAPI.Interop
{
    /// <summary>
    /// Errors are carried in the first diagnostic entry; later entries are never examined.
    /// </summary>
    public static class ErrorUtils
    {
        /** \brief Fill in an error into the diagnostic info
         * 
         * If there are no messages, then add one, otherwise change the first messages into an error.  If there is
         * an error already then skip the action.
         * \param[in] errorCategory The error_category string to put in the error message
         * \param[in] errorCode The error code to put into the error message
         * \param[in] statusDescription A string to put into the status_description of the error message
         * \param[in] param1 A string to put into the optional_data1 of the error message.  No param2
         * or param3 should be set if param1 is not set.
         * \param[in] param2 A string to put into the optional_param2 of the error message.  No param3
         * should be set if param2 is not set.
         * \param[in] param3 A string to put into the optional_param3 of the error message.
         */
        public static void setProtoError(this List<DiagnosticInfo> diagnosticInfo, DiagnosticInfoErrorCategory category,
                                         DiagnosticInfoStatusCode errorCode, string statusDescription = "", string param1 = "", string param2 = "", string param3 = "")
        {
            // A null list is ignored, and an existing first error is kept rather than overwritten.
            if (diagnosticInfo == null ||
                    (diagnosticInfo.Count > 0 && DiagnosticInfoSeverity.diagnostic_error == diagnosticInfo[0].severity))
            {
                return;
            }

            // An empty list gets a neutral entry so the fields below have somewhere to go.
            if (diagnosticInfo.Count == 0)
            {
                diagnosticInfo.Add(new DiagnosticInfo()
                {
                    severity = DiagnosticInfoSeverity.diagnostic_info,
                    error_category = DiagnosticInfoErrorCategory.none,
                    status_code = DiagnosticInfoStatusCode.no_error,
                    status_description = ""
                });
            }
            diagnosticInfo[0].severity = DiagnosticInfoSeverity.diagnostic_error;
            diagnosticInfo[0].error_category = category;
            diagnosticInfo[0].status_code = errorCode;
            diagnosticInfo[0].status_description = statusDescription;
            diagnosticInfo[0].optional_param1 = param1;
            diagnosticInfo[0].optional_param2 = param2;
            diagnosticInfo[0].optional_param3 = param3;
        }

        public static void logDiagnosticError(Logger Logger, List<DiagnosticInfo> diagnosticInfo)
        {

            // Logs only when the first entry is an error with a non-empty description.
            if (diagnosticInfo != null && diagnosticInfo.Count > 0 && (diagnosticInfo.Count > 0 &&
                                                                   DiagnosticInfoSeverity.diagnostic_error == diagnosticInfo[0].severity &&
                                                                   !String.IsNullOrEmpty(diagnosticInfo[0].status_description)))
            {
                Logger.Error(diagnosticInfo[0].status_description);
            }
        }

        public static bool hasDiagnosticError(this List<DiagnosticInfo> diagnosticInfo)
        {
            // Null or empty lists count as error-free.
            if (diagnosticInfo == null || diagnosticInfo.Count <= 0)
            {
                return false;
            }

            return DiagnosticInfoSeverity.diagnostic_error == diagnosticInfo[0].severity;
        }
    }
}
