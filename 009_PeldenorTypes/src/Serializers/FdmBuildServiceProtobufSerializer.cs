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
                { Telnedex.Model.MessageType.GenerateCmb, typeof(GenerateRequest) },
                { Telnedex.Model.MessageType.GenerateCmb2, typeof(GenerateSlicesRequestExt) },
                { Telnedex.Model.MessageType.GenerateSlices, typeof(GenerateSlicesResponse) },
                { Telnedex.Model.MessageType.GenerateNewCmb, typeof(GenerateCmbRequestNew) },
                { Telnedex.Model.MessageType.GenerateCmbResponse, typeof(GenerateCmbResponse) },
                { Telnedex.Model.MessageType.GeneratePurgePartStl, typeof(GeneratePurgePartRequest) },
                { Telnedex.Model.MessageType.GeneratePurgePartStlResponse, typeof(GeneratePurgePartResponse) },
                { Telnedex.Model.MessageType.MergeCmbs, typeof(MergeCmbsRequest) },
                { Telnedex.Model.MessageType.MergeCmbsResponse, typeof(MergeCmbsResponse) },
                { Telnedex.Model.MessageType.ValidateSilhouettes, typeof(ValidateSilhouettesRequest) },
                { Telnedex.Model.MessageType.ValidateSilhouettesResponse, typeof(ValidateSilhouettesResponse) },
                { Telnedex.Model.MessageType.GetCmbInfo, typeof(GetCmbInfoRequest) },
                { Telnedex.Model.MessageType.GetCmbInfoResponse, typeof(GetCmbInfoResponse) },
                { Telnedex.Model.MessageType.GetPrinterTypeInfo, typeof(GetPrinterTypeInfoRequest) },
                { Telnedex.Model.MessageType.GetPrinterTypeInfoResult, typeof(GetPrinterTypeInfoResponse) },
                { Telnedex.Model.MessageType.Threads, typeof(ThreadsRequest) },
                { Telnedex.Model.MessageType.ThreadsResponse, typeof(ThreadsResponse) },
                { Telnedex.Model.MessageType.Metrics, typeof(MetricsRequest) },
                { Telnedex.Model.MessageType.MetricsResponse, typeof(MetricsResponse) },
                { Telnedex.Model.MessageType.HealthCheck, typeof(HealthCheckRequest) },
                { Telnedex.Model.MessageType.HealthCheckResponse, typeof(HealthCheckResponse) },
                { Telnedex.Model.MessageType.CancelOperation, typeof(CancelOperationRequest) },
                { Telnedex.Model.MessageType.CancelOperationResponse, typeof(CancelOperationResponse) },
                { Telnedex.Model.MessageType.GetVersion, typeof(GetVersionRequest) },
                { Telnedex.Model.MessageType.GetVersionResponse, typeof(GetVersionResponse) },
                { Telnedex.Model.MessageType.GetInsightVersion, typeof(GetInsightVersionRequest) },
                { Telnedex.Model.MessageType.GetInsightVersionResponse, typeof(GetInsightVersionResponse) },
                { Telnedex.Model.MessageType.SetTclLog, typeof(SetTclLogRequest) },
                { Telnedex.Model.MessageType.SetTclLogResponse, typeof(SetTclLogResponse) },
                { Telnedex.Model.MessageType.GetUpdatePassword, typeof(GetUpdatePasswordRequest) },
                { Telnedex.Model.MessageType.GetUpdatePasswordResponse, typeof(GetUpdatePasswordResponse) },
                { Telnedex.Model.MessageType.GetTimeZones, typeof(GetTimeZonesRequest) },
                { Telnedex.Model.MessageType.GetTimeZonesResponse, typeof(GetTimeZonesResponse) },
                { Telnedex.Model.MessageType.GetPrinterTime, typeof(GetPrinterTimeRequest) },
                { Telnedex.Model.MessageType.GetPrinterTimeResponse, typeof(GetPrinterTimeResponse) },
                { Telnedex.Model.MessageType.SetPrinterTime, typeof(SetPrinterTimeRequest) },
                { Telnedex.Model.MessageType.SetPrinterTimeResponse, typeof(SetPrinterTimeResponse) },
                { Telnedex.Model.MessageType.MergeStls, typeof(MergeStlsRequest) },
                { Telnedex.Model.MessageType.MergeStlsResponse, typeof(MergeStlsResponse) },
                { Telnedex.Model.MessageType.GetAllGenders, typeof(GetAllGendersRequest) },
                { Telnedex.Model.MessageType.GetAllGendersResponse, typeof(GetAllGendersResponse) },
                { Telnedex.Model.MessageType.MergeStlsNewCoordinateSystem, typeof(MergeStlsRequest2) },
                { Telnedex.Model.MessageType.AutoOrientStl, typeof(AutoOrientStlRequest) },
                { Telnedex.Model.MessageType.AutoOrientStlResponse, typeof(AutoOrientStlResponse) },
                { Telnedex.Model.MessageType.RotateCmb, typeof(RotateCmbRequest) },
                { Telnedex.Model.MessageType.RotateCmbResponse, typeof(RotateCmbResponse) },
                { Telnedex.Model.MessageType.GeneratePurgePartRepresentation, typeof(GeneratePurgePartRepresentationRequest) },
                { Telnedex.Model.MessageType.GeneratePurgePartRepresentationResponse, typeof(GeneratePurgePartRepresentationResponse) },
                { Telnedex.Model.MessageType.ExportSimulationData, typeof(ExportSimulationDataRequest) },
                { Telnedex.Model.MessageType.ExportSimulationDataResponse, typeof(ExportSimulationDataResponse) },
                { Telnedex.Model.MessageType.GetAllMaterialsJson, typeof(GetAllMaterialsJsonRequest) },
                { Telnedex.Model.MessageType.GetAllMaterialsJsonResponse, typeof(GetAllMaterialsJsonResponse) },
                { Telnedex.Model.MessageType.GetPrinterFamiliesJson, typeof(GetPrinterFamiliesJsonRequest) },
                { Telnedex.Model.MessageType.GetPrinterFamiliesJsonResponse, typeof(GetPrinterFamiliesJsonResponse) },
                { Telnedex.Model.MessageType.StartSession, typeof(StartSessionRequest) },
                { Telnedex.Model.MessageType.StartSessionResponse, typeof(StartSessionResponse) },
                { Telnedex.Model.MessageType.EndSession, typeof(EndSessionRequest) },
                { Telnedex.Model.MessageType.EndSessionResponse, typeof(EndSessionResponse) },
                { Telnedex.Model.MessageType.Error, typeof(ErrorResponse) },
            };
        }
    }
}
