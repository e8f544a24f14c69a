/*
 * Builds the lookup from each protobuf message type to the predicate that decides whether a
 * message of that type is well formed; the private constructor fills it once per validator
 * instance. Entries either name a static Validate method from this partial class or give an inline
 * lambda. Most inline lambdas only reject null. The dynamic lambdas for the metrics, healthcheck
 * and threads responses also require a non-empty text member, and the TCL log request requires a
 * non-null path. A message type with no entry has no validator in this table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class FdmBuildServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType>
    {
        /// <summary>
        /// Private constructor: instances come only from code inside this partial class, which can
        /// reach it; callers outside cannot create their own validator.
        /// </summary>
        private FdmBuildServiceMessageValidator()
        {
            // The collection initializer calls Add once per entry, so listing a key twice would
            // throw ArgumentException when the validator is constructed. Method groups and dynamic
            // lambdas both convert to Func<object, bool>, since object and dynamic are the same
            // type at run time. In the dynamic lambdas a message without the named member throws a
            // binder error rather than returning false. Some validators serve several types:
            // GENERATE_PURGE_PART_REQ uses the tower rule, so it needs a non-empty cmbFilePaths
            // list. GET_PRINTER_TIME_RESP and SET_PRINTER_TIME_REQ share ValidatePrinterTime, so
            // both need a parseable date_time.
            MessageValidationMapper = new Dictionary<MessageType, Func<object, bool>>
                {
                    {MessageType.GENERATE_CMB_REQ_NEW, ValidateGenerateCmbRequest},
                    {MessageType.GENERATE_CMB_RESP, ValidateGenerateCmbResponse},
                    {MessageType.GET_PRINTER_TYPE_INFO_REQ, ValidateGetPrinterTypeInfoRequest},
                    {MessageType.GET_PRINTER_TYPE_INFO_RESP, ValidateGetPrinterTypeInfoResponse},
                    {
                        MessageType.HEALTHCHECK_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.METRICS_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_VERSION_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.METRICS_RESP,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.metrics_data))
                    },
                    {
                        MessageType.HEALTHCHECK_RESP,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.healthcheck_data))
                    },
                    {
                        MessageType.THREADS_RESP,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.threads))
                    },
                    {MessageType.ERROR, ValidateError},
                    {MessageType.GET_CMB_INFO_REQ, ValidateGetCmbInfoRequest},
                    {MessageType.GET_CMB_INFO_RESP, ValidateGetCmbInfoResponse},
                    {MessageType.MERGE_CMBS_REQ, ValidateMergeCmbsRequest},
                    {MessageType.MERGE_CMBS_RESP, ValidateMergeCmbsResponse},
                    {MessageType.VALIDATE_SILHOUETTES_REQ, ValidateValidateSilhouettesRequest},
                    {MessageType.VALIDATE_SILHOUETTES_RESP, ValidateValidateSilhouettesResponse},
                    {
                        MessageType.THREADS_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_VERSION_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.CANCEL_OPERATION_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_INSIGHT_VERSION_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_INSIGHT_VERSION_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.SET_TCL_LOG_RESP,
                        m => (m != null)
                    },
                    {MessageType.GENERATE_PURGE_PART_REQ, ValidateGenerateTowerRequest},
                    {MessageType.GENERATE_PURGE_PART_RESP, ValidateGenerateTowerResponse},
                    {
                        MessageType.SET_TCL_LOG_REQ,
                        (dynamic m) => (m != null) && (m.tclLogPath != null)
                    },
                    {
                        MessageType.GET_UPDATE_PASSWORD_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_UPDATE_PASSWORD_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_TIME_ZONES_REQ,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_TIME_ZONES_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.SET_PRINTER_TIME_RESP,
                        m => (m != null)
                    },
                    {
                        MessageType.GET_ALL_GENDERS_REQ,
                        m => (m != null)
                    },
                    {MessageType.GET_PRINTER_TIME_REQ, m => (m != null)},
                    {MessageType.GET_PRINTER_TIME_RESP, ValidatePrinterTime},
                    {MessageType.SET_PRINTER_TIME_REQ, ValidatePrinterTime},
                    {MessageType.MERGE_STLS_REQ, ValidateMergeStlsRequest},
                    {MessageType.MERGE_STLS_REQ2, ValidateMergeStlsRequest2},
                    {MessageType.MERGE_STLS_RESP, ValidateMergeStlsResponse},
                    {MessageType.GET_ALL_GENDERS_RESP, m => (m != null)},
                    {MessageType.AUTO_ORIENT_STL_REQ, m => (m != null)},
                    {MessageType.AUTO_ORIENT_STL_RESP, m => (m != null)},
                    {MessageType.ROTATE_CMB_REQ, m => (m != null)},
                    {MessageType.ROTATE_CMB_RESP, m => (m != null)},
                    {MessageType.GENERATE_SLICES_RESP, m => (m != null)},
                    {MessageType.CANCEL_OPERATION_REQ, m => (m != null)},
                    {MessageType.GENERATE_REQ, m => (m != null)},
                    {MessageType.GENERATE_SLICES_REQ_EXT, m => (m != null)},
                    {MessageType.GENERATE_PURGE_PART_REPRESENTATION_REQ, ValidateGeneratePurgePartRepresentationRequest},
                    {MessageType.GENERATE_PURGE_PART_REPRESENTATION_RESP, ValidateGeneratePurgePartRepresentationResponse},
                    {MessageType.EXPORT_SIMULATION_DATA_REQ, ValidateExportSimulationDataRequest},
                    {MessageType.EXPORT_SIMULATION_DATA_RESP, ValidateExportSimulationDataResponse},
                    {MessageType.GET_ALL_MATERIALS_JSON_REQ, ValidateGetAllMaterialsJsonRequest},
                    {MessageType.GET_ALL_MATERIALS_JSON_RESP, ValidateGetAllMaterialsJsonResponse},
                    {MessageType.GET_PRINTER_FAMILIES_JSON_REQ, ValidatePrinterFamiliesJsonRequest},
                    {MessageType.GET_PRINTER_FAMILIES_JSON_RESP, ValidatePrinterFamiliesJsonResponse},
                    {MessageType.START_SESSION_REQ, ValidateStartSessionRequest},
                    {MessageType.START_SESSION_RESP, ValidateStartSessionResponse},
                    {MessageType.END_SESSION_REQ, ValidateEndSessionRequest},
                    {MessageType.END_SESSION_RESP, ValidateEndSessionResponse}
                };
        }
    }
}
