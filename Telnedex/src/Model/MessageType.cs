/*
 * Maps each kind of message exchanged with the build service to a fixed integer code, with
 * requests and their responses as neighbouring values in most cases. The upper-case members set
 * the codes, and the later camel-case members are second names for the same numbers, so either
 * spelling yields an identical value. Because several names share one value, converting a code
 * back to text can produce any of its names, so code should compare values rather than names.
 */
using ProtoBuf;

namespace Telnedex.Model
{
    /// <summary>
    /// protobuf-net writes an enum as its integer, so members can be renamed freely, but changing
    /// any number breaks messages exchanged with peers built against the old codes.
    /// </summary>
    [ProtoContract]
    public enum MessageType
    {
        /// <summary>
        /// Requests are even and responses odd only from 18 upward. Earlier codes, and several
        /// later ones (48, 53, 55 to 57), break this pattern, so pairs must not be derived
        /// arithmetically.
        /// </summary>
        GENERATE_CMB_RESP = 2,
        /// <summary>
        /// Here the request is odd and its response is request plus one, for example 3 to 4 and 7
        /// to 8.
        /// </summary>
        HEALTHCHECK_REQ = 3,
        HEALTHCHECK_RESP = 4,
        METRICS_REQ = 5,
        METRICS_RESP = 6,
        THREADS_REQ = 7,
        THREADS_RESP = 8,
        /// <summary>
        /// A failure reply can arrive with this type in place of the expected response.
        /// </summary>
        ERROR = 9,
        /// <summary>
        /// ERROR taking 9 shifts the parity, so from 10 the request is even, yet request plus one
        /// still gives the response, as 10 to 11 and 12 to 13.
        /// </summary>
        GET_PRINTER_TYPE_INFO_REQ = 10,
        GET_PRINTER_TYPE_INFO_RESP = 11,
        GET_CMB_INFO_REQ = 12,
        GET_CMB_INFO_RESP = 13,
        /// <summary>
        /// Numbers 14 to 17 and 54 are not used, so a new message must not take them without a
        /// check.
        /// </summary>
        MERGE_CMBS_REQ = 18,
        MERGE_CMBS_RESP = 19,
        START_SESSION_REQ = 20,
        START_SESSION_RESP = 21,
        END_SESSION_REQ = 22,
        END_SESSION_RESP = 23,
        CANCEL_OPERATION_REQ = 24,
        CANCEL_OPERATION_RESP = 25,
        VALIDATE_SILHOUETTES_REQ = 26,
        VALIDATE_SILHOUETTES_RESP = 27,
        GENERATE_PURGE_PART_REQ = 28,
        GENERATE_PURGE_PART_RESP = 29,
        GET_VERSION_REQ = 30,
        GET_VERSION_RESP = 31,
        GET_INSIGHT_VERSION_REQ = 32,
        GET_INSIGHT_VERSION_RESP = 33,
        SET_TCL_LOG_REQ = 34,
        SET_TCL_LOG_RESP = 35,
        GET_UPDATE_PASSWORD_REQ = 36,
        GET_UPDATE_PASSWORD_RESP = 37,
        GET_TIME_ZONES_REQ = 38,
        GET_TIME_ZONES_RESP = 39,
        GET_PRINTER_TIME_REQ = 40,
        GET_PRINTER_TIME_RESP = 41,
        SET_PRINTER_TIME_REQ = 42,
        SET_PRINTER_TIME_RESP = 43,
        MERGE_STLS_REQ = 44,
        MERGE_STLS_RESP = 45,
        GET_ALL_GENDERS_REQ = 46,
        GET_ALL_GENDERS_RESP = 47,
        /// <summary>
        /// A second form of the merge request. It has no separate response code.
        /// </summary>
        MERGE_STLS_REQ2 = 48,
        /// <summary>
        /// MERGE_STLS_REQ2 taking 48 shifts the parity again, so 49 and 51 are odd requests
        /// answered by 50 and 52.
        /// </summary>
        AUTO_ORIENT_STL_REQ = 49,
        AUTO_ORIENT_STL_RESP = 50,
        ROTATE_CMB_REQ = 51,
        ROTATE_CMB_RESP = 52,
        /// <summary>
        /// The response alias for this request is GENERATE_CMB_RESP at 2, so 53 plus 1 gives 54,
        /// which has no member.
        /// </summary>
        GENERATE_CMB_REQ_NEW = 53,
        /// <summary>
        /// GENERATE_SLICES_RESP at 55 sits below GENERATE_SLICES_REQ_EXT at 57, and no member is
        /// named as the response to GENERATE_REQ at 56.
        /// </summary>
        GENERATE_SLICES_RESP = 55,
        GENERATE_REQ = 56,
        GENERATE_SLICES_REQ_EXT = 57,
        /// <summary>
        /// From 58 through 65 the pairs are regular again: even request, response one higher.
        /// </summary>
        GENERATE_PURGE_PART_REPRESENTATION_REQ = 58,
        GENERATE_PURGE_PART_REPRESENTATION_RESP = 59,
        EXPORT_SIMULATION_DATA_REQ = 60,
        EXPORT_SIMULATION_DATA_RESP = 61,
        GET_ALL_MATERIALS_JSON_REQ = 62,
        GET_ALL_MATERIALS_JSON_RESP = 63,
        GET_PRINTER_FAMILIES_JSON_REQ = 64,
        GET_PRINTER_FAMILIES_JSON_RESP = 65,

        // Names the build service's handlers use (FdmBuildServiceApiBinding), same values.
        GenerateCmbRequestType = GENERATE_CMB_REQ_NEW,
        /// <summary>
        /// This alias resolves to 2, the lowest code, not to a value next to its request alias at
        /// 53.
        /// </summary>
        GenerateCmbResponseType = GENERATE_CMB_RESP,
        GenerateRequestType = GENERATE_REQ,
        GenerateSlicesRequestExtType = GENERATE_SLICES_REQ_EXT,
        GenerateSlicesResponseType = GENERATE_SLICES_RESP,
        ThreadDumpRequestType = THREADS_REQ,
        ThreadsResponseType = THREADS_RESP,
        MetricsRequestType = METRICS_REQ,
        MetricsResponseType = METRICS_RESP,
        HealthCheckRequestType = HEALTHCHECK_REQ,
        HealthCheckResponseType = HEALTHCHECK_RESP,
        /// <summary>
        /// Value 9 has three names, so converting it to text can return any of them and matching on
        /// the name can fail.
        /// </summary>
        ErrorResponseType = ERROR,
        ErrorResponse = ERROR,
        GetPrinterTypeInfoRequestType = GET_PRINTER_TYPE_INFO_REQ,
        GetPrinterTypeInfoResponseType = GET_PRINTER_TYPE_INFO_RESP,
        GetAllGendersRequestType = GET_ALL_GENDERS_REQ,
        GetAllGendersResponseType = GET_ALL_GENDERS_RESP,
        GetCmbInfoRequestType = GET_CMB_INFO_REQ,
        GetCmbInfoResponseType = GET_CMB_INFO_RESP,
        MergeCmbsRequestType = MERGE_CMBS_REQ,
        MergeCmbsResponseType = MERGE_CMBS_RESP,
        /// <summary>
        /// Only the request has an alias here; the reply code 25 is reached only as
        /// CANCEL_OPERATION_RESP.
        /// </summary>
        CancelOperationRequestType = CANCEL_OPERATION_REQ,
        ValidateSilhouettesRequestType = VALIDATE_SILHOUETTES_REQ,
        ValidateSilhouettesResponseType = VALIDATE_SILHOUETTES_RESP,
        GeneratePurgePartRequestType = GENERATE_PURGE_PART_REQ,
        GeneratePurgePartResponseType = GENERATE_PURGE_PART_RESP,
        GetVersionRequestType = GET_VERSION_REQ,
        GetVersionResponseType = GET_VERSION_RESP,
        GetInsightVersionRequestType = GET_INSIGHT_VERSION_REQ,
        GetInsightVersionResponseType = GET_INSIGHT_VERSION_RESP,
        GetUpdatePasswordRequestType = GET_UPDATE_PASSWORD_REQ,
        GetUpdatePasswordResponseType = GET_UPDATE_PASSWORD_RESP,
        GetTimeZonesRequestType = GET_TIME_ZONES_REQ,
        GetTimeZonesResponseType = GET_TIME_ZONES_RESP,
        GetPrinterTimeRequestType = GET_PRINTER_TIME_REQ,
        GetPrinterTimeResponseType = GET_PRINTER_TIME_RESP,
        SetPrinterTimeRequestType = SET_PRINTER_TIME_REQ,
        SetPrinterTimeResponseType = SET_PRINTER_TIME_RESP,
        MergeStlsRequestType = MERGE_STLS_REQ,
        MergeStlsRequest2Type = MERGE_STLS_REQ2,
        MergeStlsResponseType = MERGE_STLS_RESP,
        AutoOrientStlRequestType = AUTO_ORIENT_STL_REQ,
        AutoOrientStlResponseType = AUTO_ORIENT_STL_RESP,
        RotateCmbRequestType = ROTATE_CMB_REQ,
        RotateCmbResponseType = ROTATE_CMB_RESP,
        GeneratePurgePartRepresentationRequestType = GENERATE_PURGE_PART_REPRESENTATION_REQ,
        GeneratePurgePartRepresentationResponseType = GENERATE_PURGE_PART_REPRESENTATION_RESP,
        ExportSimulationDataRequestType = EXPORT_SIMULATION_DATA_REQ,
        ExportSimulationDataResponseType = EXPORT_SIMULATION_DATA_RESP,
        GetAllMaterialsJsonRequestType = GET_ALL_MATERIALS_JSON_REQ,
        GetAllMaterialsJsonResponseType = GET_ALL_MATERIALS_JSON_RESP,
        GetPrinterFamiliesJsonRequestType = GET_PRINTER_FAMILIES_JSON_REQ,
        GetPrinterFamiliesJsonResponseType = GET_PRINTER_FAMILIES_JSON_RESP
    } /* enum MessageType */

} /* namespace Telnedex.Model */
