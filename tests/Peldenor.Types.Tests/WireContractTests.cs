/*
 * Pins down the wire contract of the service's messages. Each message type code must map to one
 * class and survive the protobuf serializer, and the broker's validator must handle it without
 * throwing. The session binding must find the session id a message carries. Kinds is the table the
 * tests walk, and Filled builds a message of a kind with its nested messages present, so the
 * validator reaches nested fields instead of stopping at nulls. Serializer.Initialize is called
 * before the round trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlveRia.Exceptions;
using AlveRia.Transports;
using Peldenor.Types.Protobuf;
using Peldenor.Types.Serializers;
using Peldenor.Types.Transports;
using ProtoBuf;
using Telnedex.Model;
using Xunit;
using Serializer = Peldenor.Types.Serializers.FdmBuildServiceProtobufSerializer;

namespace Peldenor.Types.Tests
{
    public class WireContractTests
    {
        /// <summary>
        /// Maps each message type code to its class. The round-trip test fails if a code is added
        /// to the enum without an entry here, and the validator test takes its list of kinds from
        /// this table.
        /// </summary>
        static readonly Dictionary<MessageType, Type> Kinds = new Dictionary<MessageType, Type>
        {
            { MessageType.GENERATE_CMB_REQ_NEW, typeof(GenerateCmbRequestNew) }, { MessageType.GENERATE_CMB_RESP, typeof(GenerateCmbResponse) },
            { MessageType.GENERATE_REQ, typeof(GenerateRequest) }, { MessageType.GENERATE_SLICES_REQ_EXT, typeof(GenerateSlicesRequestExt) },
            { MessageType.GENERATE_SLICES_RESP, typeof(GenerateSlicesResponse) },
            { MessageType.HEALTHCHECK_REQ, typeof(HealthCheckRequest) }, { MessageType.HEALTHCHECK_RESP, typeof(HealthCheckResponse) },
            { MessageType.METRICS_REQ, typeof(MetricsRequest) }, { MessageType.METRICS_RESP, typeof(MetricsResponse) },
            { MessageType.THREADS_REQ, typeof(ThreadsRequest) }, { MessageType.THREADS_RESP, typeof(ThreadsResponse) },
            { MessageType.ERROR, typeof(ErrorResponse) },
            { MessageType.GET_PRINTER_TYPE_INFO_REQ, typeof(GetPrinterTypeInfoRequest) }, { MessageType.GET_PRINTER_TYPE_INFO_RESP, typeof(GetPrinterTypeInfoResponse) },
            { MessageType.GET_CMB_INFO_REQ, typeof(GetCmbInfoRequest) }, { MessageType.GET_CMB_INFO_RESP, typeof(GetCmbInfoResponse) },
            { MessageType.MERGE_CMBS_REQ, typeof(MergeCmbsRequest) }, { MessageType.MERGE_CMBS_RESP, typeof(MergeCmbsResponse) },
            { MessageType.START_SESSION_REQ, typeof(StartSessionRequest) }, { MessageType.START_SESSION_RESP, typeof(StartSessionResponse) },
            { MessageType.END_SESSION_REQ, typeof(EndSessionRequest) }, { MessageType.END_SESSION_RESP, typeof(EndSessionResponse) },
            { MessageType.CANCEL_OPERATION_REQ, typeof(CancelOperationRequest) }, { MessageType.CANCEL_OPERATION_RESP, typeof(CancelOperationResponse) },
            { MessageType.VALIDATE_SILHOUETTES_REQ, typeof(ValidateSilhouettesRequest) }, { MessageType.VALIDATE_SILHOUETTES_RESP, typeof(ValidateSilhouettesResponse) },
            { MessageType.GENERATE_PURGE_PART_REQ, typeof(GeneratePurgePartRequest) }, { MessageType.GENERATE_PURGE_PART_RESP, typeof(GeneratePurgePartResponse) },
            { MessageType.GET_VERSION_REQ, typeof(GetVersionRequest) }, { MessageType.GET_VERSION_RESP, typeof(GetVersionResponse) },
            { MessageType.GET_INSIGHT_VERSION_REQ, typeof(GetInsightVersionRequest) }, { MessageType.GET_INSIGHT_VERSION_RESP, typeof(GetInsightVersionResponse) },
            { MessageType.SET_TCL_LOG_REQ, typeof(SetTclLogRequest) }, { MessageType.SET_TCL_LOG_RESP, typeof(SetTclLogResponse) },
            { MessageType.GET_UPDATE_PASSWORD_REQ, typeof(GetUpdatePasswordRequest) }, { MessageType.GET_UPDATE_PASSWORD_RESP, typeof(GetUpdatePasswordResponse) },
            { MessageType.GET_TIME_ZONES_REQ, typeof(GetTimeZonesRequest) }, { MessageType.GET_TIME_ZONES_RESP, typeof(GetTimeZonesResponse) },
            { MessageType.GET_PRINTER_TIME_REQ, typeof(GetPrinterTimeRequest) }, { MessageType.GET_PRINTER_TIME_RESP, typeof(GetPrinterTimeResponse) },
            { MessageType.SET_PRINTER_TIME_REQ, typeof(SetPrinterTimeRequest) }, { MessageType.SET_PRINTER_TIME_RESP, typeof(SetPrinterTimeResponse) },
            { MessageType.MERGE_STLS_REQ, typeof(MergeStlsRequest) }, { MessageType.MERGE_STLS_REQ2, typeof(MergeStlsRequest2) },
            { MessageType.MERGE_STLS_RESP, typeof(MergeStlsResponse) },
            { MessageType.GET_ALL_GENDERS_REQ, typeof(GetAllGendersRequest) }, { MessageType.GET_ALL_GENDERS_RESP, typeof(GetAllGendersResponse) },
            { MessageType.AUTO_ORIENT_STL_REQ, typeof(AutoOrientStlRequest) }, { MessageType.AUTO_ORIENT_STL_RESP, typeof(AutoOrientStlResponse) },
            { MessageType.ROTATE_CMB_REQ, typeof(RotateCmbRequest) }, { MessageType.ROTATE_CMB_RESP, typeof(RotateCmbResponse) },
            { MessageType.GENERATE_PURGE_PART_REPRESENTATION_REQ, typeof(GeneratePurgePartRepresentationRequest) },
            { MessageType.GENERATE_PURGE_PART_REPRESENTATION_RESP, typeof(GeneratePurgePartRepresentationResponse) },
            { MessageType.EXPORT_SIMULATION_DATA_REQ, typeof(ExportSimulationDataRequest) }, { MessageType.EXPORT_SIMULATION_DATA_RESP, typeof(ExportSimulationDataResponse) },
            { MessageType.GET_ALL_MATERIALS_JSON_REQ, typeof(GetAllMaterialsJsonRequest) }, { MessageType.GET_ALL_MATERIALS_JSON_RESP, typeof(GetAllMaterialsJsonResponse) },
            { MessageType.GET_PRINTER_FAMILIES_JSON_REQ, typeof(GetPrinterFamiliesJsonRequest) }, { MessageType.GET_PRINTER_FAMILIES_JSON_RESP, typeof(GetPrinterFamiliesJsonResponse) }
        };

        /// <summary>
        /// A message of the kind with each nested message set, as a client would fill it.
        /// </summary>
        static object Filled(Type type)
        {
            var message = Activator.CreateInstance(type);
            // Only writable properties whose own type carries ProtoContract get a fresh instance;
            // the attribute is checked without inheritance. Every other property keeps what the
            // constructor gave it.
            foreach (var property in type.GetProperties().Where(p => p.CanWrite && p.PropertyType.IsDefined(typeof(ProtoContractAttribute), false)))
                property.SetValue(message, Activator.CreateInstance(property.PropertyType));
            return message;
        }

        [Fact]
        public void EveryMessageKindRoundTripsWithItsTypeThroughTheSerializer()
        {
            Serializer.Initialize();
            // Enum.GetValues lists a value once per name, so Distinct makes names that share a
            // value count once. The sequence check then requires the table's keys to be exactly
            // the enum's distinct values.
            Assert.Equal(Enum.GetValues(typeof(MessageType)).Cast<MessageType>().Distinct().OrderBy(t => t), Kinds.Keys.OrderBy(t => t));

            foreach (var kind in Kinds)
            {
                // Both parts round-trip. The type code goes through its own encoding, and the
                // filled message goes through the body encoding and is read back using the decoded
                // code.
                var type = Serializer.DeserializeMessageType(Serializer.SerializeMessageType(kind.Key));
                var message = Serializer.DeserializeMessage(type, Serializer.SerializeMessage(Filled(kind.Value)));
                Assert.Equal(kind.Key, type);
                // IsType needs the exact class, so a code that decodes to a base or sibling class
                // fails here.
                Assert.IsType(kind.Value, message);
            }

            // This request sets scalar fields and nested messages, to check that values survive
            // the round trip as well as types.
            var request = new GenerateCmbRequestNew
            {
                stlFilePath = "part.stl", printerType = PrinterType.dorado3, sessionID = "s1",
                trayInfo = new GenerateCmbTrayInfo { sliceHeight = 0.254, modelMaterialType = "ABS" },
                partInfo = new GenerateCmbPartInfo { partInterior = "solid" },
                initialProcessingStage = ProcessingStageType.basic
            };
            var back = (GenerateCmbRequestNew)Serializer.DeserializeMessage(MessageType.GenerateCmbRequestType, Serializer.SerializeMessage(request));
            Assert.Equal(PrinterType.dorado3, back.printerType);
            Assert.Equal(0.254, back.trayInfo.sliceHeight);
            Assert.Equal("solid", back.partInfo.partInterior);
            Assert.Equal(ProcessingStageType.SLICE, back.initialProcessingStage);
        }

        [Fact]
        public void TheBrokerValidatesEveryKindWithChecksOnFieldsTheMessageHas()
        {
            foreach (var kind in Kinds)
            {
                // Record.Exception catches any throw, and the failure text names the kind and the
                // exception. Only a throw fails this test: the validator may return false for
                // these sparsely filled messages.
                var exception = Record.Exception(() => FdmBuildServiceMessageValidator.Instance.ValidateMessage(kind.Key, Filled(kind.Value)));
                Assert.True(exception == null, kind.Key + ": " + exception);
            }
        }

        [Fact]
        public void RequestsMissingARequiredFieldAreRefusedAndFullOnesAccepted()
        {
            var validator = FdmBuildServiceMessageValidator.Instance;
            // A local factory gives each case a fresh valid request, so a change made for one case
            // cannot leak into the next.
            GenerateCmbRequestNew GenerateCmb() => new GenerateCmbRequestNew
            {
                stlFilePath = "part.stl", printerType = PrinterType.dorado3,
                trayInfo = new GenerateCmbTrayInfo { sliceHeight = 0.254 },
                partInfo = new GenerateCmbPartInfo { partInterior = "solid" },
                supportInfo = new GenerateCmbSupportInfo { supportType = "Sparse" }
            };

            // Each case below pairs a refused form with an accepted one. The refused forms are an
            // empty file path, an interior name outside the accepted set, a merge with no
            // placements, a purge request with no file paths, and an end-session request with no
            // session id.
            Assert.True(validator.ValidateMessage(MessageType.GENERATE_CMB_REQ_NEW, GenerateCmb()));
            var noStl = GenerateCmb();
            noStl.stlFilePath = "";
            Assert.False(validator.ValidateMessage(MessageType.GENERATE_CMB_REQ_NEW, noStl));
            var unknownInterior = GenerateCmb();
            unknownInterior.partInfo.partInterior = "hollow";
            Assert.False(validator.ValidateMessage(MessageType.GENERATE_CMB_REQ_NEW, unknownInterior));

            var merge = new MergeCmbsRequest { printerType = PrinterType.dorado3 };
            Assert.False(validator.ValidateMessage(MessageType.MERGE_CMBS_REQ, merge));
            merge.placementInfos.Add(new PlacementInfo { cmbFilePath = "a.cmb" });
            Assert.True(validator.ValidateMessage(MessageType.MERGE_CMBS_REQ, merge));

            var stls = new MergeStlsRequest();
            stls.paths.Add("a.stl");
            // The transform must hold 16 floats. A transform with 12 is refused, and the same
            // transform with 16 is then accepted.
            stls.transforms.Add(new FloatArray { elements = new float[12] });
            Assert.False(validator.ValidateMessage(MessageType.MERGE_STLS_REQ, stls));
            stls.transforms[0].elements = new float[16];
            Assert.True(validator.ValidateMessage(MessageType.MERGE_STLS_REQ, stls));

            var tower = new GeneratePurgePartRequest();
            Assert.False(validator.ValidateMessage(MessageType.GENERATE_PURGE_PART_REQ, tower));
            tower.cmbFilePaths.Add("a.cmb");
            Assert.True(validator.ValidateMessage(MessageType.GENERATE_PURGE_PART_REQ, tower));

            Assert.False(validator.ValidateMessage(MessageType.END_SESSION_REQ, new EndSessionRequest()));
            Assert.True(validator.ValidateMessage(MessageType.END_SESSION_REQ, new EndSessionRequest { sessionID = "s1" }));
        }

        [Fact]
        public void SessionsAreRoutedByTheIdTheirMessagesCarry()
        {
            var binding = new FdmBuildServiceSessionApiBinding();

            // The binding tells the session layer which codes open and close a session, and it
            // builds the reply that hands a new session id back.
            Assert.Equal(MessageType.START_SESSION_REQ, binding.StartSessionRequestMsgType);
            Assert.Equal(MessageType.END_SESSION_REQ, binding.EndSessionRequestMsgType);
            Assert.Equal("w1", ((StartSessionResponse)binding.BuildStartSessionResponse("w1")).sessionID);
            // The session id is read from the message for any kind that has the field. A kind
            // without one, such as the version request, yields null.
            Assert.Equal("s1", binding.SessionIdOfMessage(MessageType.END_SESSION_REQ, new EndSessionRequest { sessionID = "s1" }));
            Assert.Equal("s2", binding.SessionIdOfMessage(MessageType.GENERATE_CMB_REQ_NEW, new GenerateCmbRequestNew { sessionID = "s2" }));
            Assert.Null(binding.SessionIdOfMessage(MessageType.GET_VERSION_REQ, new GetVersionRequest()));
        }

        [Fact]
        public void TransportFailuresBecomeErrorsWithTheMatchingCode()
        {
            var builder = FdmBuildServiceTransportErrorBuilder.Instance;

            // BuildError returns the error body and, through the out parameter, the type code the
            // reply is sent with. The text is carried over unchanged.
            var error = (ErrorResponse)builder.BuildError(TransportErrorType.InterruptedSession, "gone", out var type);

            Assert.Equal(MessageType.ERROR, type);
            Assert.Equal(ErrorCode.INTERRUPTED_SESSION, error.error_code);
            Assert.Equal("gone", error.error_message);
            // Each transport failure type maps to its own error code; here an invalid request
            // becomes INVALID_PROTOBUF_REQUEST.
            Assert.Equal(ErrorCode.INVALID_PROTOBUF_REQUEST,
                ((ErrorResponse)builder.BuildError(TransportErrorType.InvalidRequest, "bad", out type)).error_code);
        }
    }
}
