using System;
using System.Collections.Generic;
using Telnedex.Model;
using AlveRia.Serializers;
namespace Peldenor.Types.Serializers
{
    /// <summary>
    /// Serializer for the build-preparation service, with messages keyed by
    /// Telnedex.Model.MessageType and events typed by EventType. It adds nothing beyond the static
    /// type registration below.
    /// </summary>
    public class FdmBuildServiceProtobufSerializer : ProtobufSerializer<Telnedex.Model.MessageType, EventType>
    {
        /// <summary>
        /// Call this before any message is serialized or deserialized through the shared base,
        /// since the map it installs is how a message kind is tied to its class. Calling it again
        /// builds a fresh dictionary and swaps it in. Any entry added to the previous map in
        /// between is then lost.
        /// </summary>
        public static void Initialize()
        {
            // This assignment replaces the whole map rather than adding to it, so every kind this
            // service exchanges must be listed here. Because MessageTypeMapper is a static member
            // of the closed generic base, the map is shared by every
            // ProtobufSerializer<Telnedex.Model.MessageType, EventType> in the process, not only
            // by this subclass. The collection initializer calls Dictionary.Add for each entry, so
            // listing the same kind twice throws an ArgumentException while this method runs, and
            // no new map is assigned. Each kind maps to exactly one class, so a kind can never be
            // decoded as two different message shapes. Most kinds come in request and response
            // pairs. Error is the one kind mapped straight to a response class, ErrorResponse.
            ProtobufSerializer<Telnedex.Model.MessageType, EventType>.MessageTypeMapper = new Dictionary<Telnedex.Model.MessageType, Type>
            {
                { Telnedex.Model.MessageType.GENERATE_REQ, typeof(GenerateRequest) },
                { Telnedex.Model.MessageType.GENERATE_SLICES_REQ_EXT, typeof(GenerateSlicesRequestExt) },
                { Telnedex.Model.MessageType.GENERATE_SLICES_RESP, typeof(GenerateSlicesResponse) },
                { Telnedex.Model.MessageType.GENERATE_CMB_REQ_NEW, typeof(GenerateCmbRequestNew) },
                { Telnedex.Model.MessageType.GENERATE_CMB_RESP, typeof(GenerateCmbResponse) },
                { Telnedex.Model.MessageType.GENERATE_PURGE_PART_REQ, typeof(GeneratePurgePartRequest) },
                { Telnedex.Model.MessageType.GENERATE_PURGE_PART_RESP, typeof(GeneratePurgePartResponse) },
                { Telnedex.Model.MessageType.MERGE_CMBS_REQ, typeof(MergeCmbsRequest) },
                { Telnedex.Model.MessageType.MERGE_CMBS_RESP, typeof(MergeCmbsResponse) },
                { Telnedex.Model.MessageType.VALIDATE_SILHOUETTES_REQ, typeof(ValidateSilhouettesRequest) },
                { Telnedex.Model.MessageType.VALIDATE_SILHOUETTES_RESP, typeof(ValidateSilhouettesResponse) },
                { Telnedex.Model.MessageType.GET_CMB_INFO_REQ, typeof(GetCmbInfoRequest) },
                { Telnedex.Model.MessageType.GET_CMB_INFO_RESP, typeof(GetCmbInfoResponse) },
                { Telnedex.Model.MessageType.GET_PRINTER_TYPE_INFO_REQ, typeof(GetPrinterTypeInfoRequest) },
                { Telnedex.Model.MessageType.GET_PRINTER_TYPE_INFO_RESP, typeof(GetPrinterTypeInfoResponse) },
                { Telnedex.Model.MessageType.THREADS_REQ, typeof(ThreadsRequest) },
                { Telnedex.Model.MessageType.THREADS_RESP, typeof(ThreadsResponse) },
                { Telnedex.Model.MessageType.METRICS_REQ, typeof(MetricsRequest) },
                { Telnedex.Model.MessageType.METRICS_RESP, typeof(MetricsResponse) },
                { Telnedex.Model.MessageType.HEALTHCHECK_REQ, typeof(HealthCheckRequest) },
                { Telnedex.Model.MessageType.HEALTHCHECK_RESP, typeof(HealthCheckResponse) },
                { Telnedex.Model.MessageType.CANCEL_OPERATION_REQ, typeof(CancelOperationRequest) },
                { Telnedex.Model.MessageType.CANCEL_OPERATION_RESP, typeof(CancelOperationResponse) },
                { Telnedex.Model.MessageType.GET_VERSION_REQ, typeof(GetVersionRequest) },
                { Telnedex.Model.MessageType.GET_VERSION_RESP, typeof(GetVersionResponse) },
                { Telnedex.Model.MessageType.GET_INSIGHT_VERSION_REQ, typeof(GetInsightVersionRequest) },
                { Telnedex.Model.MessageType.GET_INSIGHT_VERSION_RESP, typeof(GetInsightVersionResponse) },
                { Telnedex.Model.MessageType.SET_TCL_LOG_REQ, typeof(SetTclLogRequest) },
                { Telnedex.Model.MessageType.SET_TCL_LOG_RESP, typeof(SetTclLogResponse) },
                { Telnedex.Model.MessageType.GET_UPDATE_PASSWORD_REQ, typeof(GetUpdatePasswordRequest) },
                { Telnedex.Model.MessageType.GET_UPDATE_PASSWORD_RESP, typeof(GetUpdatePasswordResponse) },
                { Telnedex.Model.MessageType.GET_TIME_ZONES_REQ, typeof(GetTimeZonesRequest) },
                { Telnedex.Model.MessageType.GET_TIME_ZONES_RESP, typeof(GetTimeZonesResponse) },
                { Telnedex.Model.MessageType.GET_PRINTER_TIME_REQ, typeof(GetPrinterTimeRequest) },
                { Telnedex.Model.MessageType.GET_PRINTER_TIME_RESP, typeof(GetPrinterTimeResponse) },
                { Telnedex.Model.MessageType.SET_PRINTER_TIME_REQ, typeof(SetPrinterTimeRequest) },
                { Telnedex.Model.MessageType.SET_PRINTER_TIME_RESP, typeof(SetPrinterTimeResponse) },
                { Telnedex.Model.MessageType.MERGE_STLS_REQ, typeof(MergeStlsRequest) },
                { Telnedex.Model.MessageType.MERGE_STLS_RESP, typeof(MergeStlsResponse) },
                { Telnedex.Model.MessageType.GET_ALL_GENDERS_REQ, typeof(GetAllGendersRequest) },
                { Telnedex.Model.MessageType.GET_ALL_GENDERS_RESP, typeof(GetAllGendersResponse) },
                { Telnedex.Model.MessageType.MERGE_STLS_REQ2, typeof(MergeStlsRequest2) },
                { Telnedex.Model.MessageType.AUTO_ORIENT_STL_REQ, typeof(AutoOrientStlRequest) },
                { Telnedex.Model.MessageType.AUTO_ORIENT_STL_RESP, typeof(AutoOrientStlResponse) },
                { Telnedex.Model.MessageType.ROTATE_CMB_REQ, typeof(RotateCmbRequest) },
                { Telnedex.Model.MessageType.ROTATE_CMB_RESP, typeof(RotateCmbResponse) },
                { Telnedex.Model.MessageType.GENERATE_PURGE_PART_REPRESENTATION_REQ, typeof(GeneratePurgePartRepresentationRequest) },
                { Telnedex.Model.MessageType.GENERATE_PURGE_PART_REPRESENTATION_RESP, typeof(GeneratePurgePartRepresentationResponse) },
                { Telnedex.Model.MessageType.EXPORT_SIMULATION_DATA_REQ, typeof(ExportSimulationDataRequest) },
                { Telnedex.Model.MessageType.EXPORT_SIMULATION_DATA_RESP, typeof(ExportSimulationDataResponse) },
                { Telnedex.Model.MessageType.GET_ALL_MATERIALS_JSON_REQ, typeof(GetAllMaterialsJsonRequest) },
                { Telnedex.Model.MessageType.GET_ALL_MATERIALS_JSON_RESP, typeof(GetAllMaterialsJsonResponse) },
                { Telnedex.Model.MessageType.GET_PRINTER_FAMILIES_JSON_REQ, typeof(GetPrinterFamiliesJsonRequest) },
                { Telnedex.Model.MessageType.GET_PRINTER_FAMILIES_JSON_RESP, typeof(GetPrinterFamiliesJsonResponse) },
                { Telnedex.Model.MessageType.START_SESSION_REQ, typeof(StartSessionRequest) },
                { Telnedex.Model.MessageType.START_SESSION_RESP, typeof(StartSessionResponse) },
                { Telnedex.Model.MessageType.END_SESSION_REQ, typeof(EndSessionRequest) },
                { Telnedex.Model.MessageType.END_SESSION_RESP, typeof(EndSessionResponse) },
                { Telnedex.Model.MessageType.ERROR, typeof(ErrorResponse) },
            };
        }
    }
}
