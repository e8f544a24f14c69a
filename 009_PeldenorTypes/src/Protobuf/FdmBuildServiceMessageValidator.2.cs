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
            MessageValidationMapper = new Dictionary<MessageType, Func<object, bool>>
                {
                    {MessageType.GenerateCmbRequest, ValidateGenerateCmbRequest},
                    {MessageType.GenerateCmbResponse, ValidateGenerateCmbResponse},
                    {MessageType.GetPrinterTypeInfoRequest, ValidateGetPrinterTypeInfoRequest},
                    {MessageType.GetPrinterTypeInfoResponse, ValidateGetPrinterTypeInfoResponse},
                    {
                        MessageType.ClearTaskRequest,
                        m => (m != null)
                    },
                    {
                        MessageType.ClearTaskResponse,
                        m => (m != null)
                    },
                    {
                        MessageType.GetVersionRequest,
                        m => (m != null)
                    },
                    {
                        MessageType.GetVersionResponse,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.metrics_data))
                    },
                    {
                        MessageType.HealthCheckRequest,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.healthcheck_data))
                    },
                    {
                        MessageType.HealthCheckResponse,
                        (dynamic m) => (m != null) && (!string.IsNullOrEmpty(m.threads))
                    },
                    {MessageType.ErrorNotification, ValidateError},
                    {MessageType.GetCmbInfoRequest, ValidateGetCmbInfoRequest},
                    {MessageType.GetCmbInfoResponse, ValidateGetCmbInfoResponse},
                    {MessageType.MergeCmbsRequest, ValidateMergeCmbsRequest},
                    {MessageType.MergeCmbsResponse, ValidateMergeCmbsResponse},
                    {MessageType.ValidateSilhouettesRequest, ValidateValidateSilhouettesRequest},
                    {MessageType.ValidateSilhouettesResponse, ValidateValidateSilhouettesResponse},
                    {
                        MessageType.BarChart1Request,
                        m => (m != null)
                    },
                    {
                        MessageType.BarChart1Response,
                        m => (m != null)
                    },
                    {
                        MessageType.BarChart2Request,
                        m => (m != null)
                    },
                    {
                        MessageType.BarChart2Response,
                        m => (m != null)
                    },
                    {
                        MessageType.BarChart3Request,
                        m => (m != null)
                    },
                    {
                        MessageType.BarChart3Response,
                        m => (m != null)
                    },
                    {MessageType.GenerateTowerRequest, ValidateGenerateTowerRequest},
                    {MessageType.GenerateTowerResponse, ValidateGenerateTowerResponse},
                    {
                        MessageType.StartTCLRequest,
                        (dynamic m) => (m != null) && (m.tclLogPath != null)
                    },
                    {
                        MessageType.GetHardDriveVolumeSerialNumberRequest,
                        m => (m != null)
                    },
                    {
                        MessageType.GetHardDriveVolumeSerialNumberResponse,
                        m => (m != null)
                    },
                    {
                        MessageType.CloudBackupRequest,
                        (dynamic m) => (m != null) && (m.password != null)
                    },
                    {
                        MessageType.CloudBackupResponse,
                        m => (m != null)
                    },
                    {
                        MessageType.CloudReleaseRequest,
                        m => (m != null)
                    },
                    {
                        MessageType.CloudReleaseResponse,
                        m => (m != null)
                    },
                    {MessageType.GetPrinterTimeRequest, ValidatePrinterTime},
                    {MessageType.GetPrinterTimeResponse, ValidatePrinterTime},
                    {MessageType.SetPrinterTimeRequest, m => (m != null)},
                    {MessageType.MergeStlsRequest, ValidateMergeStlsRequest},
                    {MessageType.MergeStlsRequest2, ValidateMergeStlsRequest2},
                    {MessageType.MergeStlsResponse, ValidateMergeStlsResponse},
                    {MessageType.TransferImageRequest, m => (m != null)},
                    {MessageType.TransferImageResponse, m => (m != null)},
                    {MessageType.DownloadImageRequest, m => (m != null)},
                    {MessageType.DownloadImageResponse, m => (m != null)},
                    {MessageType.GenerateTraceLenghFileRequest, m => (m != null)},
                    {MessageType.GenerateTraceLenghFileResponse, m => (m != null)},
                    {MessageType.CancelTaskRequest, m => (m != null)},
                    {MessageType.GetDiagnosticsRequest, m => (m != null)},
                    {MessageType.GetDiagnosticsResponse, m => (m != null)},
                    {MessageType.GeneratePurgePartRepresentationRequest, ValidateGeneratePurgePartRepresentationRequest},
                    {MessageType.GeneratePurgePartRepresentationResponse, ValidateGeneratePurgePartRepresentationResponse},
                    {MessageType.ExportSimulationDataRequest, ValidateExportSimulationDataRequest},
                    {MessageType.ExportSimulationDataResponse, ValidateExportSimulationDataResponse},
                    {MessageType.GetAllMaterialsJsonRequest, ValidateGetAllMaterialsJsonRequest},
                    {MessageType.GetAllMaterialsJsonResponse, ValidateGetAllMaterialsJsonResponse},
                    {MessageType.PrinterFamiliesJsonRequest, ValidatePrinterFamiliesJsonRequest},
                    {MessageType.PrinterFamiliesJsonResponse, ValidatePrinterFamiliesJsonResponse},
                    {MessageType.StartSessionRequest, ValidateStartSessionRequest},
                    {MessageType.StartSessionResponse, ValidateStartSessionResponse},
                    {MessageType.EndSessionRequest, ValidateEndSessionRequest},
                    {MessageType.EndSessionResponse, ValidateEndSessionResponse}
                };
        }
    }
}
