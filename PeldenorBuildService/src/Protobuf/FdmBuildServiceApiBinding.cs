/*
 * Translates incoming protobuf requests for the FDM build service into calls on an FdmBuildManager
 * and wraps each result in a typed response message. ApiMap ties each MessageType to one handler.
 * A handler casts the request payload to its concrete message class and copies out the fields. It
 * then calls the manager directly, inside InsightTask.RunSafe, or by awaiting an async method, and
 * builds the reply with MessageBuilder or by filling a response object. Failures go through
 * HandleException, which logs them and turns them into ErrorResponse messages whose code and text
 * depend on both the exception type and the request type. The only shared state is the manager
 * reference and the static logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using AlveRia.ServiceMetrics;
using AlveRia.Transports;
using AlveRia.Util;
using NLog;
using Telnedex;
using Telnedex.DirectoryStructure;
using Telnedex.Exceptions;
using Telnedex.Model;
using Telnedex.Structs;
using PeldenorBuildService.BSUtil;
using PeldenorBuildService.Exceptions;
using PeldenorBuildService.HealthChecks;
using StlTransform = StlUtilities.Transform;
using Vector = Telnedex.Model.Vector;

namespace PeldenorBuildService.Protobuf
{
    /// <summary>
    /// Request binding keyed by MessageType. It supplies the dispatch table, the exception-to-error
    /// mapping and the metric objects to the AlveRia ApiBinding base class.
    /// </summary>
    public class FdmBuildServiceApiBinding : AlveRia.Protobuf.ApiBinding<MessageType, FdmBuildManager>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The same manager instance handed to the base constructor, kept here so handlers can call
        /// its FDM-specific methods without going through the base class.
        /// </summary>
        private readonly FdmBuildManager _fdmApi;

        public FdmBuildServiceApiBinding(FdmBuildManager api) : base(api, "FDMApi")
        {
            _fdmApi = api;
        }

        /// <summary>
        /// Builds the dispatch table, with one handler per request type. A new dictionary is
        /// created on every call. A MessageType missing from this table has no handler in this
        /// binding, so adding a request type means adding both an entry here and a handler method.
        /// </summary>
        protected override IDictionary<MessageType, Func<Request<MessageType>, Task<Response<MessageType>>>> ApiMap()
        {
            return new Dictionary<MessageType, Func<Request<MessageType>, Task<Response<MessageType>>>>
            {
                {MessageType.GenerateSlicesRequestExtType, HandleGenerateSlicesRequestExt},
                {MessageType.GenerateCmbRequestType, HandleGenerateCmbRequest},
                {MessageType.GenerateRequestType, HandleGenerateRequest},
                {MessageType.ThreadDumpRequestType, HandleThreadDumpRequest},
                {MessageType.MetricsRequestType, HandleMetricsRequest},
                {MessageType.HealthCheckRequestType, HandleHealthCheckRequest},
                {MessageType.GetPrinterTypeInfoRequestType, HandleGetPrinterTypeInfoRequest},
                {MessageType.GetAllGendersRequestType, HandleAllGendersRequest},
                {MessageType.GetCmbInfoRequestType, HandleGetCmbInfoRequest},
                {MessageType.MergeCmbsRequestType, HandleMergeCMBsRequest},
                {MessageType.CancelOperationRequestType, HandleCancelOperationRequest},
                {MessageType.ValidateSilhouettesRequestType, ValidateSilhouettesRequest},
                {MessageType.GeneratePurgePartRequestType, HandleGeneratePurgePartRequest},
                {MessageType.GetVersionRequestType, GetVersionRequest},
                {MessageType.GetInsightVersionRequestType, GetInsightVersionRequest},
                {MessageType.GetUpdatePasswordRequestType, HandleGetUpdatePasswordRequest},
                {MessageType.GetTimeZonesRequestType, HandleGetTimeZonesRequest},
                {MessageType.GetPrinterTimeRequestType, HandleGetPrinterTimeRequest},
                {MessageType.SetPrinterTimeRequestType, HandleSetPrinterTimeRequest},
                {MessageType.MergeStlsRequestType, HandleMergeStlsRequest},
                {MessageType.MergeStlsRequest2Type, HandleMergeStlsRequest2},
                {MessageType.AutoOrientStlRequestType, HandleAutoOrientStlsRequest},
                {MessageType.RotateCmbRequestType, HandleRotateCMBRequest},
                {MessageType.GeneratePurgePartRepresentationRequestType, HandleGeneratePurgePartRepresentationRequest},
                {MessageType.ExportSimulationDataRequestType, HandleExportSimulationDataRequest},
                {MessageType.GetAllMaterialsJsonRequestType, HandleGetAllMaterialsJsonRequest},
                {MessageType.GetPrinterFamiliesJsonRequestType, HandleGetPrinterFamiliesJsonRequest}
            };
        }

        /// <summary>
        /// Converts a failed request into a response. Every exception is logged first, including
        /// ones that end up as a normal error reply. FatalErrorException is matched before the
        /// lookup so that it gets a fatal_type.
        /// </summary>
        protected override Response<MessageType> HandleException(Request<MessageType> request, Exception reqExc)
        {
            Logger.Error(reqExc, RequestFailureLogMessage(request, reqExc));

            switch (reqExc)
            {
                case FatalErrorException exception:
                    return new Response<MessageType>(request, MessageType.ErrorResponseType,
                        BuildFatalErrorResponse(request, exception));
                // LookupResponseError returns true on every path, so each non-fatal exception
                // becomes an ErrorResponse with the code and message it chose. The out variables
                // declared in the when clause are in scope for the return below.
                case var exc when LookupResponseError(request, exc, out ErrorCode errCode, out string errMsg):
                    return new Response<MessageType>(request, MessageType.ErrorResponseType,
                        MessageBuilder.BuildErrorResponse(errCode, errMsg));
                default:
                    return base.HandleException(request, reqExc);
            }
        }

        /// <summary>
        /// The messageType argument is not used, so every request type gets the same kind of
        /// metric, with a new FDMServiceMetrics created per call.
        /// </summary>
        public override IRequestMetric CreateMetric(Metrics.MetricsContext context, MessageType messageType)
        {
            return new FDMServiceMetrics(context);
        }

        /// <summary>
        /// The global metric is an error meter built on the same metrics context.
        /// </summary>
        public override IRequestMetric CreateGlobalMetric(Metrics.MetricsContext contex)
        {
            return new FDMErrorsMeter(contex);
        }

        /// <summary>
        /// Fatal errors always use ErrorCode.FatalErr, with the exception text appended. fatal_type
        /// tells the client how severe the failure is: a cancel request that fails fatally is
        /// marked CancelOperation, and any other request is marked CloseApplication.
        /// </summary>
        private ErrorResponse BuildFatalErrorResponse(Request<MessageType> request, FatalErrorException e)
        {
            ErrorCode errCode = ErrorCode.FatalErr;
            string errMsg = "Fatal error. Message: " + e.Message;
            ErrorResponse errResp = MessageBuilder.BuildErrorResponse(errCode, errMsg);

            if (request.GetMessageType() == MessageType.CancelOperationRequestType)
            {
                errResp.fatal_type = FatalErrorType.CancelOperation;
            }
            else
            {
                errResp.fatal_type = FatalErrorType.CloseApplication;
            }

            return errResp;
        }

        /// <summary>
        /// Chooses an error code and message in two stages. The first stage checks exception types
        /// that mean the same thing for any request. The second stage switches on the request type.
        /// The code defaults to GeneralErr, so request types that set only a message keep that
        /// code. Because the type checks use "is", subclasses of the listed exceptions match as
        /// well.
        /// </summary>
        private bool LookupResponseError(Request<MessageType> reqMsg, Exception reqExc, out ErrorCode errCode, out string errMsg)
        {
            errCode = ErrorCode.GeneralErr;
            errMsg = null;

            /************************Lookup for common errors**********************************************/
            if (reqExc is NotInstalledPrinterType)
            {
                errCode = ErrorCode.PrinterTypeNotInstalled;
                errMsg = "Printer type is not installed";
                return true;
            }
            if (reqExc is NotSupportedParameterCombination)
            {
                errCode = ErrorCode.NotSupportedParamCombo;
                errMsg = "Not supported parameters combination";
                return true;
            }
            // Only this common case forwards the exception's own message unchanged. The other two
            // common cases use fixed text.
            if (reqExc is ProgramDataAccessException)
            {
                errCode = ErrorCode.ProgramDataAccessErr;
                errMsg = reqExc.Message;
                return true;
            }
            /************************Lookup for specific messages**********************************************/

            switch (reqMsg.GetMessageType())
            {
                // For a failed GenerateCmb request, the exception type picks the code. For
                // example, an OperationCanceledException with message "stopped" yields
                // GenCmbStoppedErr and "Did not generate CMB. stopped". Any other exception keeps
                // GeneralErr and gets "Cannot generate CMB. " followed by its message.
                case MessageType.GenerateCmbRequestType:
                    // ArgumentException also covers its subclasses, such as ArgumentNullException,
                    // so a null input is reported as GenCmbInputErr.
                    if (reqExc is ArgumentException)
                    {
                        errCode = ErrorCode.GenCmbInputErr;
                        errMsg = "Cannot generate CMB because of bad input";
                    }
                    else if (reqExc is RecoverableException)
                    {
                        errCode = ErrorCode.GenCmbRecoverableErr;
                        errMsg = "Cannot generate CMB due to " + reqExc.Message;

                    }
                    else if (reqExc is OperationCanceledException)
                    {
                        errCode = ErrorCode.GenCmbStoppedErr;
                        errMsg = "Did not generate CMB. " + reqExc.Message;
                    }
                    else
                    {
                        errMsg = "Cannot generate CMB. " + reqExc.Message;
                    }

                    break;

                case MessageType.CancelOperationRequestType:
                    errMsg = "Cannot cancel request. " + reqExc.Message;
                    break;
                // These two cases use fixed text and drop the exception message, which is then
                // only in the log written by HandleException.
                case MessageType.GetPrinterTypeInfoRequestType:
                    errMsg = "Cannot get printer type info";
                    break;
                case MessageType.GetCmbInfoRequestType:
                    errMsg = "Cannot get CMB info";
                    break;
                // Merge and simulation export share one mapping. A BuildLimitException passes its
                // own message through unchanged, and anything else is prefixed with the merge
                // failure text. The code stays GeneralErr in both cases.
                case MessageType.MergeCmbsRequestType:
                case MessageType.ExportSimulationDataRequestType:
                    if (reqExc is BuildLimitException)
                    {
                        errMsg = reqExc.Message;
                    }
                    else
                    {
                        errMsg = "Failure during merge CMB operation: " + reqExc.Message;
                    }

                    break;
                case MessageType.ValidateSilhouettesRequestType:
                    errMsg = "Failure in build service silhouette validation: " + reqExc.Message;
                    break;
                case MessageType.GetAllMaterialsJsonRequestType:
                    errMsg = "Failure in creating materials json file: " + reqExc.Message;
                    break;
                case MessageType.GetPrinterFamiliesJsonRequestType:
                    errMsg = "Failure in creating printer families json file: " + reqExc.Message;
                    break;
                default:
                    // For unlisted request types the reply names only the enum value, for example
                    // "General error for request type:RotateCmbRequestType". The exception text
                    // appears only in the log.
                    errMsg = "General error for request type:" + reqMsg.GetMessageType();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Slices a model for the printer and tray settings in the request. The user is always the
        /// account the service process runs under. The request and its token are passed so the
        /// manager can tie the work to this request and cancel it.
        /// </summary>
        private Task<Response<MessageType>> HandleGenerateSlicesRequestExt(Request<MessageType> request)
        {
            GenerateSlicesRequestExt message = (GenerateSlicesRequestExt)request.GetMessage();
            // The lambda passed to Finally receives the manager's result and wraps it as the
            // GenerateSlicesResponse payload without any conversion.
            return _fdmApi.GenerateSlicesExt(
                    Environment.UserName,
                    message.stl_file_path,
                    message.printer_type,
                    message.tray_info,
                    message.part_info,
                    message.support_info,
                    message.wall_stabilizer_info,
                    message.anchor_pin_list,
                    message.slice_at_z,
                    message.operations_to_skip,
                    request,
                    request.GetToken())
                .Finally(response => new Response<MessageType>(request, MessageType.GenerateSlicesResponseType,
                    response));
        }

        /// <summary>
        /// Same pattern as slicing, but with the larger GenerateCmbRequestNew field set. That set
        /// includes the processing stage and previous processing id, which let the manager continue
        /// earlier work. The manager's result is sent back as-is.
        /// </summary>
        private Task<Response<MessageType>> HandleGenerateCmbRequest(Request<MessageType> request)
        {
            var message = (GenerateCmbRequestNew)request.GetMessage();
            return _fdmApi.GenerateCmb(
                    Environment.UserName,
                    message.stlFilePath,
                    message.outputFilename,
                    message.printerType,
                    message.trayInfo,
                    message.partInfo,
                    message.supportInfo,
                    message.sinteringFixtureInfo,
                    message.wallStabilizerInfo,
                    message.anchorPinList,
                    message.initialProcessingStage,
                    message.previousProcessingId,
                    message.imageData,
                    request,
                    request.GetToken())
                .Finally(response => new Response<MessageType>(request, MessageType.GenerateCmbResponseType,
                    response));
        }

        /// <summary>
        /// Unlike the other generate handlers, this one takes the user from the message. It falls
        /// back to the process account only when that field is null or empty.
        /// </summary>
        private Task<Response<MessageType>> HandleGenerateRequest(Request<MessageType> request)
        {
            var message = (GenerateRequest)request.GetMessage();
            var user = message.user;
            if (string.IsNullOrEmpty(user))
            {
                user = Environment.UserName;
            }

            return _fdmApi.Generate(message.printerType,
                    message.operationType,
                    message.stlFilePath,
                    message.prmFilePath,
                    message.jobFolderPath,
                    message.jobName, 
                    user, 
                    message.imageData,
                    message.compressed,
                    request,
                    request.GetToken())
                .Finally(cmbInfo => new Response<MessageType>(request, MessageType.GenerateCmbResponseType,
                    MessageBuilder.BuildGenerateCMBResponse(cmbInfo)));
        }

        /// <summary>
        /// Asks the manager to cancel the current job and replies with a null response instead of a
        /// message. The method is protected virtual so that a subclass can change cancel behaviour.
        /// If it fails, LookupResponseError and BuildFatalErrorResponse both have a case for this
        /// request type.
        /// </summary>
        protected virtual async Task<Response<MessageType>> HandleCancelOperationRequest(Request<MessageType> request)
        {
            await _fdmApi.CancelCurrentJob();
            return null;
        }

        private Task<Response<MessageType>> ValidateSilhouettesRequest(Request<MessageType> request)
        {
            // The type name is fully qualified because this handler method is itself named
            // ValidateSilhouettesRequest. Inside the class, the simple name binds to the method,
            // not the message type.
            var message = (Telnedex.Model.ValidateSilhouettesRequest)request.GetMessage();

            return InsightTask.RunSafe(() =>
            {
                // Lists placements whose silhouettes intersect, given the part gutter. The
                // returned instances are what the response reports as invalid.
                var invalidInstances = _fdmApi.ListCMBSilhouetteIntersections(message.printerType,
                    message.placementInfos, message.partGutter);

                return new Response<MessageType>(request, MessageType.ValidateSilhouettesResponseType,
                    MessageBuilder.BuildValidateSilhouettesResponse(invalidInstances));
            });
        }

        /// <summary>
        /// Runs synchronously before any task exists, so exceptions thrown here escape the method
        /// directly instead of faulting a returned task. The CMB info is validated before any reply
        /// is built, so invalid parameters stop the request.
        /// </summary>
        private Task<Response<MessageType>> HandleGetCmbInfoRequest(Request<MessageType> request)
        {
            var message = (GetCmbInfoRequest)request.GetMessage();
            //cmbFilePath is the name of the cmb we are reading in, stlFilePath for generating silhouettes
            var cmbInfo = _fdmApi.GetCmbInfo(message.cmbFilePath, message.stlFilePath, true).cmbInfo;
            _fdmApi.ValidateCMBParameters(cmbInfo);
            Int32Array zPausesArray = null;
            // Z pauses are read only when the client asks for them. A null or empty result leaves
            // zPausesArray null rather than sending an empty array.
            if (message.zPauses)
            {
                var zPausesDouble = _fdmApi.getCmbZPauses(message.cmbFilePath);
                if (zPausesDouble != null && zPausesDouble.Length > 0)
                {
                    // The pauses are copied one by one into a fresh int array inside the protobuf
                    // wrapper. For example, two pauses give elements of length 2, filled at
                    // indexes 0 and 1.
                    zPausesArray = new Int32Array();
                    zPausesArray.elements = new int[zPausesDouble.Length];
                    int zIndex = 0;
                    foreach (var zPause in zPausesDouble)
                    {
                        zPausesArray.elements[zIndex++] = zPause;
                    }
                }
            }
            
            return InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetCmbInfoResponseType,
                        MessageBuilder.BuildGetCmbInfoResponse(cmbInfo, zPausesArray)));
        }

        /// <summary>
        /// Of the printer type info, only Gender goes into the reply. The cancellation token is
        /// forwarded to the lookup.
        /// </summary>
        private Task<Response<MessageType>> HandleGetPrinterTypeInfoRequest(Request<MessageType> request)
        {
            var message = (GetPrinterTypeInfoRequest)request.GetMessage();

            var gender = _fdmApi.GetPrinterTypeInfo(message.type, request.GetToken()).Gender;

            return InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetPrinterTypeInfoResponseType, MessageBuilder.BuildGetPrinterTypeInfoResponse(gender)));
        }

        /// <summary>
        /// GetAllGenders returns the gender list and also fills printerTypes through its out
        /// parameter. Both are sent back together with the Insight version, which is read first.
        /// </summary>
        private Task<Response<MessageType>> HandleAllGendersRequest(Request<MessageType> request)
        {
            var message = (GetAllGendersRequest)request.GetMessage();

            List<PrinterType> printerTypes;
            string insightVersion = _fdmApi.GetInsightVersion();
            var pgList = _fdmApi.GetAllGenders(message.restricted, out printerTypes, request.GetToken());
            return
                InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetAllGendersResponseType,
                    MessageBuilder.BuildGetAllGendersResponse(pgList, printerTypes, insightVersion)));
        }

        /// <summary>
        /// The thread dump is not attempted on Mono. That case returns a normal ErrorResponse with
        /// ErrorCode.Unsupported instead of throwing, so HandleException is not involved.
        /// </summary>
        private Task<Response<MessageType>> HandleThreadDumpRequest(Request<MessageType> request)
        {
            ThreadsResponse response;
            if (AlveRia.Util.Util.IsRunningOnMono())
            {
                var errResp = MessageBuilder.BuildErrorResponse(ErrorCode.Unsupported,
                    "Thread stack dump operation is not supported on Mono");
                return InsightTask.FromResult(new Response<MessageType>(request, MessageType.ErrorResponseType,
                    errResp));
            }

            var threadsStackDump = FdmBuildServiceUtil.ThreadStackDump();
            response = MessageBuilder.BuildDumpThreadsResponse(threadsStackDump);

            return InsightTask.FromResult(new Response<MessageType>(request, MessageType.ThreadsResponseType, response));
        }

        /// <summary>
        /// Awaits the metrics snapshot from the manager and converts it for the reply.
        /// </summary>
        private async Task<Response<MessageType>> HandleMetricsRequest(Request<MessageType> request)
        {
             var metricsSnapshot = await _fdmApi.GetMetrics();
            return new Response<MessageType>(request, MessageType.MetricsResponseType,
                    MessageBuilder.BuildMetricsResponse(metricsSnapshot));
        }

        /// <summary>
        /// The health check result is a string that is passed into the response builder unchanged.
        /// </summary>
        private async Task<Response<MessageType>> HandleHealthCheckRequest(Request<MessageType> request)
        {
            string healthCheckResult = await _fdmApi.RunHealthCheck();
            return  new Response<MessageType>(request,
                    MessageType.HealthCheckResponseType, MessageBuilder.BuildHealthCheckResponse(healthCheckResult));
        }

        private Task<Response<MessageType>> HandleGeneratePurgePartRequest(Request<MessageType> request)
        {
            var message = (GeneratePurgePartRequest)request.GetMessage();
            // The manager already returns the response payload, so it is wrapped without going
            // through MessageBuilder.
            return InsightTask.RunSafe(() =>
            {
                var pb = _fdmApi.GeneratePurgePart(message.printerType, message.cmbFilePaths,
                    message.PurgePartHeight, message.purgePartType);
                return new Response<MessageType>(request, MessageType.GeneratePurgePartResponseType, pb);
            });
        }

        /// <summary>
        /// Merges placed CMBs into one output file. The optional output version is worked out
        /// before the background work starts.
        /// </summary>
        private Task<Response<MessageType>> HandleMergeCMBsRequest(Request<MessageType> request)
        {
            var message = (MergeCmbsRequest)request.GetMessage();
            CmbVersion? version = null;
            // A version is passed only when the major number is positive and the minor is
            // non-negative. For example, 2 and 0 give version 2.0, while a major of 0 leaves the
            // version null.
            if (message.outputMajorVersion > 0 && message.outputMinorVersion >= 0)
            {
                version = new CmbVersion(message.outputMajorVersion, message.outputMinorVersion);
            }

            return InsightTask.RunSafe(() =>
            {
                // The optional zPauses wrapper is unwrapped to its raw array, or to null when the
                // field is absent.
                var zPauses = message.zPauses == null ? null : message.zPauses.elements;
                var mergeCmbsResp = _fdmApi.MergeCMBs(message.printerType, message.placementInfos,
                    message.partGutter, message.outputFilename, message.purgePartInfo, version, message.imageData, zPauses, message.confidential, message.userid, message.cmbLock, message.modelerSerialNumber, message.controllerVersion, message.variableWidth);

                return new Response<MessageType>(request, MessageType.MergeCmbsResponseType, mergeCmbsResp);
            });
        }

        /// <summary>
        /// Uses the same version and zPauses rules as HandleMergeCMBsRequest. It also takes
        /// simulationInfo but has no output filename, and the result is converted with
        /// BuildExportSimulationDataResponse.
        /// </summary>
        private Task<Response<MessageType>> HandleExportSimulationDataRequest(Request<MessageType> request)
        {
            var message = (ExportSimulationDataRequest)request.GetMessage();
            CmbVersion? version = null;
            if (message.outputMajorVersion > 0 && message.outputMinorVersion >= 0)
            {
                version = new CmbVersion(message.outputMajorVersion, message.outputMinorVersion);
            }

            return InsightTask.RunSafe(() =>
            {
                var zPauses = message.zPauses == null ? null : message.zPauses.elements;
                var exportSimulationData = 
                    _fdmApi.ExportSimulationData(message.printerType, 
                                                 message.placementInfos,
                                                 message.partGutter, 
                                                 message.purgePartInfo, 
                                                 version, 
                                                 zPauses, 
                                                 message.simulationInfo,  
                                                 message.confidential, 
                                                 message.userid, 
                                                 message.cmbLock,
                                                 message.modelerSerialNumber,
                                                 message.controllerVersion,
                                                 message.variableWidth);

                return new Response<MessageType>(request, 
                                                 MessageType.ExportSimulationDataResponseType, 
                                                 MessageBuilder.BuildExportSimulationDataResponse(exportSimulationData));
            });
        }
        /// <summary>
        /// The manager is given the target path from the request. The response builder takes no
        /// input, so the reply carries no data from the call. Failures are reported with the
        /// materials json message.
        /// </summary>
        private Task<Response<MessageType>> HandleGetAllMaterialsJsonRequest(Request<MessageType> request)
        {
            var message = (GetAllMaterialsJsonRequest)request.GetMessage();
            return InsightTask.RunSafe(() =>
            {
                _fdmApi.getAllMaterialsJson(message.jsonPath);
                return new Response<MessageType>(request, MessageType.GetAllMaterialsJsonResponseType, MessageBuilder.BuildGetAllMaterialsJsonResponse());
            });
        }

        /// <summary>
        /// Same shape as the materials json handler, using the printer families method and its own
        /// error text.
        /// </summary>
        private Task<Response<MessageType>> HandleGetPrinterFamiliesJsonRequest(Request<MessageType> request)
        {
            var message = (GetPrinterFamiliesJsonRequest)request.GetMessage();
            return InsightTask.RunSafe(() =>
            {
                _fdmApi.getPrinterFamiliesJson(message.jsonPath);
                return new Response<MessageType>(request, MessageType.GetPrinterFamiliesJsonResponseType, MessageBuilder.BuildGetPrinterFamiliesJsonResponse());
            });
        }

        /// <summary>
        /// Rotates a CMB about Z. The output version is optional and follows the same rule as the
        /// merge handlers.
        /// </summary>
        private Task<Response<MessageType>> HandleRotateCMBRequest(Request<MessageType> request)
        {
            var message = (RotateCmbRequest)request.GetMessage();
            CmbVersion? version = null;
            if (message.outputMajorVersion > 0 && message.outputMinorVersion >= 0)
            {
                version = new CmbVersion(message.outputMajorVersion, message.outputMinorVersion);
            }

            return InsightTask.RunSafe(() =>
            {
                float[] floats = null;
                // The STL transform is forwarded only when both an STL path and a transform are
                // present. Otherwise the manager receives null for the floats.
                if (message.stlFilePath != null && message.stlTransform != null)
                {
                    floats = message.stlTransform.elements;
                }
                var rotateCMBResponse = _fdmApi.RotateCmb(message.printerType, message.cmbFilePath, message.rotationInZ,
                    message.outputFilename, version, message.variableWidth, message.stlFilePath, floats);

                return new Response<MessageType>(request, MessageType.RotateCmbResponseType, 
                    MessageBuilder.BuildRotateCMBResponse(rotateCMBResponse));
            });
        }

        /// <summary>
        /// Replies with the service version string from the manager.
        /// </summary>
        private Task<Response<MessageType>> GetVersionRequest(Request<MessageType> request)
        {
            string version = _fdmApi.GetVersion();
            return InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetVersionResponseType,
                MessageBuilder.BuildGetVersionResponse(version)));
        }

        /// <summary>
        /// Replies with the Insight version string, which is the same value HandleAllGendersRequest
        /// includes in its reply.
        /// </summary>
        private Task<Response<MessageType>> GetInsightVersionRequest(Request<MessageType> request)
        {
            string version = _fdmApi.GetInsightVersion();
            return InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetInsightVersionResponseType,
                MessageBuilder.BuildGetInsightVersionResponse(version)));
        }

        /// <summary>
        /// Runs synchronously. The password is fetched from the manager and placed straight into
        /// the reply.
        /// </summary>
        private Task<Response<MessageType>> HandleGetUpdatePasswordRequest(Request<MessageType> request)
        {
            return
                InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetUpdatePasswordResponseType,
                    MessageBuilder.BuildGetUpdatePasswordResponse(_fdmApi.GetUpdatePassword())));
        }

        /// <summary>
        /// Takes nothing from the request. The time zone list comes entirely from MessageBuilder.
        /// </summary>
        private Task<Response<MessageType>> HandleGetTimeZonesRequest(Request<MessageType> request)
        {
            return
                InsightTask.FromResult(new Response<MessageType>(request, MessageType.GetTimeZonesResponseType,
                    MessageBuilder.BuildGetTimeZonesResponse()));
        }

        /// <summary>
        /// A malformed IP address is answered with an ErrorResponse instead of an exception. The
        /// reply reuses the GenCmbInputErr code with generic text.
        /// </summary>
        private async Task<Response<MessageType>> HandleGetPrinterTimeRequest(Request<MessageType> request)
        {
            var message = (GetPrinterTimeRequest)request.GetMessage();
            if (!System.Net.IPAddress.TryParse(message.printer_ip, out var ipAddress))
            {
                return new Response<MessageType>(request, MessageType.ErrorResponseType,
                    MessageBuilder.BuildErrorResponse(ErrorCode.GenCmbInputErr, "Unrecognized parameter format"));
            
            }
            // The manager returns a pair, and its two items go into the response in order.
            var result = await _fdmApi.GetPrinterTime(ipAddress, message.printer_type);
            return new Response<MessageType>(request, MessageType.GetPrinterTimeResponseType, MessageBuilder.BuildGetPrinterTimeResponse(result.Item1, result.Item2));
        }

        /// <summary>
        /// Both the IP address and the date must parse before the printer is contacted. Because of
        /// the short-circuit, an invalid IP means the date is never parsed. When the if is not
        /// taken, both TryParse calls have run, so dateTime is assigned. DateTime.TryParse reads
        /// the string using the current culture.
        /// </summary>
        private async Task<Response<MessageType>> HandleSetPrinterTimeRequest(Request<MessageType> request)
        {
            var message = (SetPrinterTimeRequest)request.GetMessage();

            DateTime dateTime;
            if (!System.Net.IPAddress.TryParse(message.printer_ip, out var ipAddress) || !DateTime.TryParse(message.date_time, out dateTime))
            {
                return new Response<MessageType>(request, MessageType.ErrorResponseType,
                    MessageBuilder.BuildErrorResponse(ErrorCode.GenCmbInputErr, "Unrecognized parameter format"));

            }
            await _fdmApi.SetPrinterTime(ipAddress, message.printer_type, dateTime, message.time_zone);
            return new Response<MessageType>(request, MessageType.SetPrinterTimeResponseType, new SetPrinterTimeResponse());
        }

        /// <summary>
        /// Adapts the float-based merge request to HandleMergeStls. The lambdas ignore their
        /// request argument and read the captured message instead.
        /// </summary>
        private Task<Response<MessageType>> HandleMergeStlsRequest(Request<MessageType> request)
        {
            var message = (MergeStlsRequest)request.GetMessage();
            List<FloatArray> transforms = message.transforms;
            return HandleMergeStls(request, req => message.paths,
                req =>
                {
                    List<StlUtilities.Transform> result = new List<StlUtilities.Transform>();
                    // Each FloatArray becomes one StlUtilities.Transform, in the same order as the
                    // paths they apply to. Every transform is also logged as comma-separated
                    // values.
                    transforms.Map<FloatArray, StlUtilities.Transform>(result,
                        transform => new StlUtilities.Transform(transform.elements));
                    transforms.ForEach(transform => Logger.Info("Float transform:{" +
                                                                String.Join(",", transform.elements) + "}"));
                    return result;
                });
        }

        /// <summary>
        /// Double-precision version of HandleMergeStlsRequest. It differs only in the element type
        /// of the transforms and the log prefix, and it replies with the same response type.
        /// </summary>
        private Task<Response<MessageType>> HandleMergeStlsRequest2(Request<MessageType> request)
        {
            var message = (MergeStlsRequest2)request.GetMessage();
            List<DoubleArray> transforms = message.transforms;
            return HandleMergeStls(request, req => message.paths, req =>
            {
                List<StlUtilities.Transform> result = new List<StlUtilities.Transform>();
                transforms.Map<DoubleArray, StlUtilities.Transform>(result,
                    transform => new StlUtilities.Transform(transform.elements));
                transforms.ForEach(transform => Logger.Info("Double transform:{" +
                                                            String.Join(",", transform.elements) + "}"));
                return result;
            });
        }

        /// <summary>
        /// Shared merge logic for both STL request versions. The path and transform delegates run
        /// inside RunSafe, so conversion errors surface from the returned task along with merge
        /// errors.
        /// </summary>
        private Task<Response<MessageType>> HandleMergeStls(Request<MessageType> request, Func<Request<MessageType>, List<string>> pathFunc, Func<Request<MessageType>, List<StlUtilities.Transform>> transformsFunc)
        {
            return InsightTask.RunSafe(() =>
            {
                List<string> paths = pathFunc.Invoke(request);
                List<StlUtilities.Transform> transforms = transformsFunc.Invoke(request);

                // The merged model's bounding box is cut down to X and Y, so the response carries
                // a 2D footprint and the Z extents are dropped.
                var stlRes = StlUtilities.Operations.MergeSTLs(paths, transforms);
                var message = new MergeStlsResponse
                {
                    output_path = stlRes.FilePath,
                    bounding_box = new BoundingBox()
                    {
                        min = new Telnedex.Model.Vector(stlRes.BoundingBoxMinimum.X, stlRes.BoundingBoxMinimum.Y),
                        max = new Telnedex.Model.Vector(stlRes.BoundingBoxMaximum.X, stlRes.BoundingBoxMaximum.Y)
                    }
                };

                return new Response<MessageType>(request, MessageType.MergeStlsResponseType, message);
            });
        }

        

        /// <summary>
        /// No cancellation token is passed here, only the request. The manager's list of rotations
        /// is copied element by element into the protobuf response's rotations list.
        /// </summary>
        private Task<Response<MessageType>> HandleAutoOrientStlsRequest(Request<MessageType> request)
        {
            var message = (AutoOrientStlRequest)request.GetMessage();

            var task = _fdmApi
                .AutoOrientStl(
                    message.type,
                    message.stlFilePath,
                    message.printerType,
                    message.sliceHeight,
                    message.partInterior,
                    message.supportType,
                    message.modelMaterialType,
                    message.supportMaterialType,
                    message.partBuildStyle,
                    message.buildMode,
                    message.modelTip,
                    message.supportTip,
                    request);

            return task.Finally(results =>
            {
                var response = new AutoOrientStlResponse();
                results.ForEach(rotation => response.rotations.Add(rotation));
                return new Response<MessageType>(request, MessageType.AutoOrientStlResponseType, response);
            });
        }

        /// <summary>
        /// The manager's boolean result is sent back as was_successful. No cancellation token or
        /// request is passed to the manager for this call.
        /// </summary>
        private Task<Response<MessageType>> HandleGeneratePurgePartRepresentationRequest(Request<MessageType> request)
        {
            var message = (GeneratePurgePartRepresentationRequest)request.GetMessage();
            var task = _fdmApi
                .GeneratePurgePartRepresentation(
                    message.printerType,
                    message.trayInfo,
                    message.partInfo,
                    message.supportInfo,
                    message.height,
                    message.outputFilename
                    );
            return task.Finally(res =>
            {
                var generatePurgePartRepresentationResponse = new GeneratePurgePartRepresentationResponse();
                generatePurgePartRepresentationResponse.was_successful = res;
                return new Response<MessageType>(request, MessageType.GeneratePurgePartRepresentationResponseType, generatePurgePartRepresentationResponse);
            }
           );
        }
    }
}
