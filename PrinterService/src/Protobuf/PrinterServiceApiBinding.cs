/*
 * Binds protocol-buffer printer-service requests to an IPrinterServiceApi. ApiMap routes each
 * request type to a handler that casts the message and calls the matching API method, usually with
 * the request's cancellation token. The handler then turns the API result into a typed response
 * through one shared MessageBuilder. Missing, null or false results become ERROR responses;
 * exceptions either fault the returned task or go through HandleException, which logs them and
 * builds an ERROR response. The printer list is the one fan-out path: it queries every healthy
 * plugin in parallel, waits up to a configured timeout and merges whatever finished, reading and
 * updating per-plugin health checks created once in the constructor.
 */
using AlveRia.Exceptions;
using AlveRia.Protobuf;
using AlveRia.ServiceMetrics;
using AlveRia.Transports;
using Metrics;
using NLog;
using PrinterService;
using PrinterService.HealthChecks;
using PrinterService.RequestMetric;
using PrinterService.PSUtil;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ISanitizedLogs = PrinterService.ISanitizedLogs;
using IPrinter = PrinterService.IPrinter;
using IPrinterRemote = PrinterService.IPrinterRemote;
using Logger = NLog.Logger;
using IPrinterQueue = PrinterService.IPrinterQueue;

namespace PrinterService.Protobuf
{
    /// <summary>
    /// The api given to the constructor goes to the base class, and every handler reaches it
    /// through the inherited _api field, which is not declared here.
    /// </summary>
    public class PrinterServiceApiBinding : ApiBinding<MessageType, IPrinterServiceApi>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Overall wait for one printer-list call across all plugins. TimeSpan is a value type, so
        /// this instance keeps the value the API reported at construction.
        /// </summary>
        private readonly TimeSpan PrinterListTimeout;
        private readonly MessageBuilder _messageBuilder;
        /// <summary>
        /// This is not a deadline. A plugin whose list building takes longer than this is only
        /// logged as slow in BuildPluginList, and its printers are still used if it finishes within
        /// PrinterListTimeout.
        /// </summary>
        private static readonly TimeSpan PrinterListErrorTimeMax = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Holds one health check per plugin name, filled in the constructor and never added to
        /// later. Every name passed to CheckHealth, StartRequest, ReportCompletion or ReportDone
        /// must be one GetPlugins returned at construction, or the indexer throws
        /// KeyNotFoundException. Entries are read from the request thread and from continuation
        /// threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPluginHealthCheck>
            _pluginsHealthChecks = new ConcurrentDictionary<string, IPluginHealthCheck>();

        // Constructor
        public PrinterServiceApiBinding(IPrinterServiceApi api) : base(api, "PSAPI")
        {
            PrinterListTimeout = api.PrinterListTimeout;
            // The plugin set is fixed here. If a name repeats, the indexer overwrites it, leaving
            // the check from the last CreatePluginCheck call for that name.
            api.GetPlugins().ForEach(plugin => _pluginsHealthChecks[plugin] = api.CreatePluginCheck(plugin));
            _messageBuilder = new MessageBuilder();
        }

        // Metrics
        public override IRequestMetric CreateMetric(MetricsContext context, MessageType messageType)
        {
            // Every message type gets the same metric class; messageType plays no part in the
            // choice.
            return new PrinterServiceMetrics(context);
        }

        public override IRequestMetric CreateGlobalMetric(MetricsContext contex)
        {
            // One metric per context for the binding as a whole, separate from the per-request
            // metrics that CreateMetric returns.
            return new PrinterServiceErrorsMeter(contex);
        }

        // Handlers
        protected override IDictionary<MessageType, Func<Request<MessageType>, Task<Response<MessageType>>>> ApiMap()
        {
            // Routing table from request type to handler. Each handler's task completes with
            // either its matching _RESP type or ERROR, unless the task faults. A type missing here
            // has no handler in this binding. Listing a type twice would make the collection
            // initializer throw ArgumentException every time ApiMap runs. Handler names do not
            // always match their types; for example, SEND_LICENSE_STATUS_REQ goes to
            // HandleSetEntitlement.
            return new Dictionary<MessageType, Func<Request<MessageType>, Task<Response<MessageType>>>>
            {
                {MessageType.ADD_PRINTER_REQ, HandleAddPrinterRequest},
                {MessageType.AUTHENTICATE_PRINTER_REQ, HandleAuthenticatePrinterRequest},
                {MessageType.GET_PRINTERS_REQ, HandleGetPrintersRequest},
                {MessageType.PROTOCOL_VERSION_REQ, HandleProtocolVersionRequest},
                {MessageType.HEALTHCHECK_REQ, HandleHealthCheckRequest},
                {MessageType.JOB_LOG_REQ, HandleJobLogRequest},
                {MessageType.JOB_HISTORY_FILE_REQ, HandleJobHistoryFileRequest},
                {MessageType.CAMERA_IMAGE_REQ, HandleCameraImageRequest},
                {MessageType.MULTI_CAMERA_IMAGE_REQ, HandleMultiCameraImageRequest},
                {MessageType.METRICS_REQ, HandleMetricsRequest},
                {MessageType.PRINTER_STATUS_REQ, HandleGetPrinterStatusRequest},
                {MessageType.CHECK_IF_LOCALLY_CONNECTED_REQ, HandleCheckIfLocallyConnectedRequest},
                {MessageType.SUBMIT_PRINT_JOB_REQ, HandleSubmitPrintJobRequest},
                {MessageType.REORDER_PRINTER_QUEUE_REQ, HandleReorderPrinterQueueRequest},
                {MessageType.DELETE_QUEUED_JOB_REQ, HandleDeleteQueuedJobRequest},
                {MessageType.THREADS_REQ, HandleThreadDumpRequest},  // obsolete
                {MessageType.SEND_FIRMWARE_FILE_REQ, HandleSendFirmwareFileRequest},
                {MessageType.GET_CONFIG_REQ, HandleGetConfigRequest},
                {MessageType.GET_STATUS_FILE_REQ, HandleGetStatusFileRequest},
                {MessageType.DUMP_STATS_REQ, HandleDumpStatsRequest},
                {MessageType.PRINTER_HISTORY_REQ, HandlePrinterHistoryRequest},
                {MessageType.JOB_IMAGE_REQ, HandleJobImageRequest},
                {MessageType.PAUSE_JOB_REQ, HandlePauseJobRequest},
                {MessageType.RESUME_JOB_REQ, HandleResumeJobRequest},
                {MessageType.RESTART_JOB_REQ, HandleRestartJobRequest},
                {MessageType.SUPPORT_FILES_REQ, HandleSupportFilesRequest},
                {MessageType.CLEAR_QUEUE_REQ, HandleClearQueueRequest},
                {MessageType.GET_SANITIZED_LOGS_REQ, HandleGetSanitizedLogsRequest},
                {MessageType.RESCHEDULE_JOB_START_REQ, HandleRescheduleJobStartRequest},
                {MessageType.GET_VERSION_REQ, HandleGetVersionRequest},
                {MessageType.PAUSE_PRINTER_REQ, HandlePausePrinterRequest},
                {MessageType.DELETE_JOB_HISTORY_REQ, HandleDeleteJobHistoryRequest},
                {MessageType.STAND_BY_MODE_REQ, HandleStandByModeRequest},
                {MessageType.SEND_LICENSE_FILE_REQ, HandleSendLicenseFileRequest},
                {MessageType.SEND_SETUP_CODE_REQ, HandleSendSetupCodeRequest},
                {MessageType.REMOVE_OFFLINE_PRINTER_REQ, HandleRemoveOfflinePrinterRequest},
                {MessageType.UPLOAD_FILE_REQ, HandleUploadFileRequest},
                {MessageType.SEND_LICENSE_STATUS_REQ, HandleSetEntitlement},
                {MessageType.SEND_VENDOR_AUTH_REQ, HandleVendorAuthRequest},
                {MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ,HandleSendNeutralPrinterFirmwareFileRequest},
            };
        }

        /// <summary>
        /// Shared failure path: logs the exception with the base class's description of the request
        /// and converts it into an ERROR response instead of rethrowing. Besides serving as the
        /// base hook, continuations call it directly after catching a failed API task, so those
        /// requests end as ERROR responses rather than faulted tasks.
        /// </summary>
        protected override Response<MessageType> HandleException(Request<MessageType> request, Exception e)
        {
            var requestMsg = RequestFailureLogMessage(request, e);
            Logger.Error(e, requestMsg);
            return CreateErrorResponse(request, e);
        }
        

        /// <summary>
        /// Keeps the original request on the response so the ERROR reply is paired with it, and
        /// builds the payload from the exception itself.
        /// </summary>
        private Response<MessageType> CreateErrorResponse(Request<MessageType> request, Exception e)
        {
            return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse(e));
        }

        /// <summary>
        /// Runs the whole plugin fan-out synchronously, blocking the calling thread for up to
        /// PrinterListTimeout, then returns a task that has already completed. An exception from
        /// HandleTimedGetPrintersRequest, such as the no-healthy-plugins case, is thrown from this
        /// method directly rather than inside a task.
        /// </summary>
        public Task<Response<MessageType>> HandleGetPrintersRequest(Request<MessageType> request)
        {
            var response = HandleTimedGetPrintersRequest(request, PrinterListTimeout);
            return Task.FromResult(new Response<MessageType>(request, MessageType.GET_PRINTERS_RESP, response));
        }

        /// <summary>
        /// Consulted once per plugin at the start of each printer-list call, to decide whether that
        /// plugin is queried.
        /// </summary>
        private bool CheckHealth(string plugin) =>
            _pluginsHealthChecks[plugin].Healthy;

        /// <summary>
        /// Resets the plugin's check to healthy. It is reached for fetch tasks found completed,
        /// including faulted ones, but not for tasks still running at the deadline or cancelled
        /// ones.
        /// </summary>
        private void ReportDone(string plugin)
        {
            _pluginsHealthChecks[plugin].MarkAsHealthy();
        }

        /// <summary>
        /// Called in BuildPluginList just before the plugin's fetch begins. ReportCompletion
        /// follows from the fetch continuation's finally block, and ReportDone follows only when
        /// HandleTimedGetPrintersRequest later finds the task completed and not cancelled.
        /// </summary>
        private void StartRequest(string plugin)
        {
            _pluginsHealthChecks[plugin].Start();
        }

        /// <summary>
        /// Called once per continuation run, whether the list building succeeded or threw, because
        /// it sits in a finally block.
        /// </summary>
        private void ReportCompletion(string plugin)
        {
            _pluginsHealthChecks[plugin].ReportCompletion();
        }

        /// <summary>
        /// Queries all healthy plugins in parallel and merges their printers into one response,
        /// giving up after max. It returns whatever finished in time rather than failing: plugin
        /// faults and timeouts are logged, and only the no-healthy-plugins case throws. For
        /// example, with plugins A, B and C where C is unhealthy, only A and B are queried. If A
        /// returns three printers within max and B does not, the response holds A's three printers
        /// and B is logged as late.
        /// </summary>
        public GetPrintersResponse HandleTimedGetPrintersRequest(Request<MessageType> request, TimeSpan max)
        {
            var message = (GetPrintersRequest)request.GetMessage();
            var plugins = _api.GetPlugins();
            var healthyPlugins = new HashSet<string>();
            var unHealthyPlugins = new HashSet<string>();
            // Each plugin lands in exactly one set. GetPlugins is read again here, so a plugin not
            // present at construction would make CheckHealth throw.
            plugins.ForEach(plugin =>
            {
                if (CheckHealth(plugin))
                    healthyPlugins.Add(plugin);
                else
                    unHealthyPlugins.Add(plugin);
            });
            var response = new GetPrintersResponse();
            // Unhealthy plugins are only logged; they are not queried on this call.
            if (unHealthyPlugins.Count > 0)
            {
                Logger.Warn("Skipping Unhealthy plugins:" + string.Join(",", unHealthyPlugins));
            }
            // Also reached when GetPlugins returns no plugins, since both sets are then empty. The
            // exception leaves the method before any fetch starts.
            if (healthyPlugins.Count < 1)
            {
                Logger.Error("All plugins are blacklisted!");
                throw new Exception("All plugins are blacklisted!" +
                    "All plugins: " + string.Join(",", plugins) + ". " +
                    "unhealthy plugins: " + string.Join(",", unHealthyPlugins));
            }

            var includeOffline = message.include_offline;
            var printerQueueHistoryLimit = message.printer_queue_history_limit;
            var deniedPrinters = message.denied_printers;
            // Keyed by task so that each finished task can be traced back to its plugin name when
            // results are collected.
            var tasks = new Dictionary<Task<List<Printer>>, string>();
            foreach (var plugin in healthyPlugins)
            {
                // Every fetch shares the request's token. The threshold passed is
                // PrinterListErrorTimeMax, used only for slow-build logging, not the overall max.
                var task = BuildPluginList(plugin, request.GetToken(), PrinterListErrorTimeMax, includeOffline,
                    printerQueueHistoryLimit, deniedPrinters);
                tasks[task] = plugin;
            }

            // Starts with every queried plugin. Names are removed as their tasks are found
            // completed, so whatever remains is reported as late.
            var waitingSet = new HashSet<string>(healthyPlugins);

            try
            {
                // Task.WaitAll returns false if max passes first and leaves unfinished tasks
                // running; CancelRequest is then called on the request. If every task ends within
                // max but some faulted or were cancelled, WaitAll throws AggregateException
                // instead, which the catches below log.
                var taskKeys = tasks.Keys.ToArray();
                // wait for all plugins fetch to complete
                if (!Task.WaitAll(taskKeys, max))
                {
                    // Reached only on timeout. The collection loop below still runs, so late
                    // plugins simply drop out of this response.
                    request.CancelRequest();
                }
           }
            catch (AggregateException e)
            {
                // Logged and not rethrown, so that one failing plugin does not keep the other
                // plugins' printers out of the response. Flatten merges nested AggregateExceptions
                // into one list of inner exceptions.
                Logger.Error(e.Flatten(), "Failed to get printers list");
            }
            catch (Exception e)
            {
                // Any other exception from the wait is handled the same way, and collection
                // continues below.
                Logger.Error(e, "Failed to get printers list");
            }

            foreach (var taskIdPair in tasks)
            {
                var id = taskIdPair.Value;
                var task = taskIdPair.Key;

                // IsCompleted is also true for faulted tasks. Those plugins are marked healthy and
                // removed from the waiting set, but only tasks that did not fault contribute
                // printers. Cancelled tasks stay in the waiting set.
                if (task.IsCompleted && !task.IsCanceled)
                {
                    // Completion with or without a fault resets the plugin's health check; only
                    // running or cancelled tasks skip this step.
                    ReportDone(id);
                    waitingSet.Remove(id);
                    if (!task.IsFaulted)
                    {
                        // Reading Result here neither blocks nor throws, because the task has
                        // completed without fault or cancellation.
                        var result = task.Result;

                        // A null list or null entries are skipped rather than failing the whole
                        // response.
                        if (result != null)
                        {
                            foreach (var printer in result)
                            {
                                if (printer != null)
                                {
                                    // Every printer a plugin returns is flagged as locally
                                    // connected before it is added, whatever value it carried
                                    // before.
                                    printer.connected_locally = true;
                                    response.printers.Add(printer);
                                }
                            }
                        }
                    }
                }
            }

            // Lists plugins still running at the deadline and plugins whose tasks were cancelled.
            // Both are absent from the response, and their health checks were not reset to healthy
            // on this call.
            if (waitingSet.Count > 0)
            {
                Logger.Error("Plugins:" + string.Join(",", waitingSet) +
                             " failed to finish printers list in time:" + max);
            }

            return response;
        }

        /// <summary>
        /// Starts one plugin's fetch and chains the conversion of its raw printers into protobuf
        /// printers. The continuation is registered with the request token, so a cancellation
        /// before it runs cancels the returned task and skips the body, including its finally
        /// block. If the fetch faults, task.Result rethrows the fault as AggregateException and the
        /// returned task faults, while the finally block still reports completion.
        /// </summary>
        private Task<List<Printer>> BuildPluginList(string plugin, CancellationToken token,
            TimeSpan max, bool includeOffline, uint printerQueueHistoryLimit, IEnumerable<DeniedPrinter> deniedPrinters)
        {
            // The health-check start comes before the API call so that the check spans the whole
            // fetch.
            this.StartRequest(plugin);
            return _api
                .GetPrinterList(plugin, includeOffline, token)
                .ContinueWith(task =>
                                {
                                    var stopWatch = new Stopwatch();
                                    try
                                    {
                                        // Timing starts inside the continuation, so the elapsed
                                        // time covers only reading the result and
                                        // BuildGetPrintersList, not the plugin's GetPrinterList
                                        // call.
                                        stopWatch.Start();
                                        // The antecedent has already finished here, so this does
                                        // not wait. It rethrows a fetch fault wrapped in
                                        // AggregateException.
                                        var printers = task.Result;
                                        // The request's filters (queue history limit and denied
                                        // printers) are applied in this conversion step. The
                                        // plugin query itself receives only includeOffline and the
                                        // token.
                                        var list = _messageBuilder.BuildGetPrintersList(printers,
                                            printerQueueHistoryLimit, deniedPrinters, token);
                                        
                                        Logger.Info("Plugin {0} returned [{1}]", plugin, String.Join(",", list.Select(ppPrinter => ppPrinter.id).ToArray()));
                                        
                                        return list;
                                    }
                                    finally
                                    {
                                        stopWatch.Stop();
                                        var elapsedTimespan = stopWatch.Elapsed;
                                        // Only slow builds are logged; the list is still returned
                                        // to the caller.
                                        if (elapsedTimespan > max)
                                        {
                                            // Formats the time as hours, minutes, seconds and
                                            // hundredths. For example, 6.237 s gives 00:00:06.23,
                                            // because 237 ms / 10 is 23 with integer division.
                                            var timeSpanString =
                                                $"{elapsedTimespan.Hours:00}:{elapsedTimespan.Minutes:00}:{elapsedTimespan.Seconds:00}.{elapsedTimespan.Milliseconds / 10:00}";
                                            Logger.Error("Printer list for plugin: " + plugin + " elapsed: "
                                                + timeSpanString);
                                        }

                                        // Placed in finally so the check sees completion both
                                        // after success and after the conversion throws.
                                        this.ReportCompletion(plugin);
                                    }
                                }, token);
        }

        /// <summary>
        /// A null status, meaning the printer is unknown or offline, becomes an ERROR response. A
        /// faulted or cancelled GetPrinterStatus rethrows on task.Result instead, which faults the
        /// returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleGetPrinterStatusRequest(Request<MessageType> request)
        {
            var message = (PrinterStatusRequest)request.GetMessage();
            return _api
                .GetPrinterStatus(message.printer_id, cancellationToken: request.GetToken())
                .ContinueWith(task =>
                {
                    var status = task.Result;
                    // If status missing, return an error
                    if (status == null)
                    {
                        var errorMessage = $"Printer with ID {message.printer_id} was not found or is offline";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return found printer status
                    return new Response<MessageType>(request, MessageType.PRINTER_STATUS_RESP,
                        _messageBuilder.BuildPrinterStatusResponse(status));
                });
        }

        /// <summary>
        /// The API returns a path, not file contents, and existence is checked here before the path
        /// reaches the builder. File.Exists returns false for null, so a null result also takes the
        /// error branch. A failed lookup rethrows on task.Result and faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleJobLogRequest(Request<MessageType> request)
        {
            var message = (JobLogRequest)request.GetMessage();
            return _api
                .GetJobLog(message.printer_id, cancellationToken: request.GetToken())
                .ContinueWith(task =>
                {
                    var file = task.Result;
                    // If file doesn't exist, return an error
                    if (!File.Exists(file))
                    {
                        var errorMessage = $"Job log file doesn't exist: {file}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the job file
                    return new Response<MessageType>(request, MessageType.JOB_LOG_RESP,
                        _messageBuilder.BuildJobLogResponse(file));
                });
        }

        /// <summary>
        /// Three outcomes are possible. A non-null result on success builds the file response. A
        /// cancelled task or a null result, where Exception is null, gives a generic ERROR. A fault
        /// goes to HandleException with the AggregateException's first inner exception, so the
        /// ERROR text reflects the underlying cause.
        /// </summary>
        private Task<Response<MessageType>> HandleJobHistoryFileRequest(Request<MessageType> request)
        {
            var message = (JobHistoryFileRequest)request.GetMessage();
            return _api
                .GetJobHistoryFile(message.printer_id, message.job_detailed_history_id, cancellationToken: request.GetToken())
                .ContinueWith(task =>
                {
                    // if there's a valid result, return job history file
                    return (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                        ? new Response<MessageType>(request, MessageType.JOB_HISTORY_FILE_RESP,
                            _messageBuilder.BuildJobHistoryFileResponse(task.Result))
                        // if there's no exception and no result, return error message
                        : task.Exception == null
                            ? new Response<MessageType>(request, MessageType.ERROR,
                                _messageBuilder.BuildErrorResponse("Failed to get printer history"))
                            // if there's an exception, handle it
                            : HandleException(request, task.Exception.InnerException);
                });
        }

        /// <summary>
        /// Uses PrinterServiceUtil.IsZipFile on the returned path instead of the File.Exists check
        /// the other file handlers use. A failed API task rethrows on task.Result and faults the
        /// returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleSupportFilesRequest(Request<MessageType> request)
        {
            var message = (SupportFilesRequest)request.GetMessage();
            return _api
                .GetSupportFiles(message.printer_id, cancellationToken: request.GetToken())
                .ContinueWith(task =>
                {
                    var file = task.Result;
                    // If file isn't a valid ZIP file, return an error
                    if (!PrinterServiceUtil.IsZipFile(file))
                    {
                        var errorMessage = $"Support file is not a valid ZIP file: {file}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the support files
                    return new Response<MessageType>(request, MessageType.SUPPORT_FILES_RESP,
                        _messageBuilder.BuildSupportFilesResponse(file));
                });
        }

        /// <summary>
        /// Same shape as the job log handler: a path from the API, an existence check on this
        /// machine, then the path is handed to the builder.
        /// </summary>
        private Task<Response<MessageType>> HandleCameraImageRequest(Request<MessageType> request)
        {
            var message = (CameraImageRequest)request.GetMessage();
            return _api
                .GetCameraImage(message.printer_id, request.GetToken())
                .ContinueWith(task =>
                {
                    var path = task.Result;
                    // If camera image doesn't exist, return an error
                    if (!File.Exists(path))
                    {
                        var errorMessage = $"Camera Image does not exist: {path}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the image
                    return new Response<MessageType>(request, MessageType.CAMERA_IMAGE_RESP,
                        _messageBuilder.BuildCameraImageResponse(path));
                });
        }

        /// <summary>
        /// Expects GetCameraImages to return at least two paths. Only the first two are checked,
        /// fewer entries make the indexing throw and fault the returned task, and the whole
        /// collection is passed to the builder.
        /// </summary>
        private Task<Response<MessageType>> HandleMultiCameraImageRequest(Request<MessageType> request)
        {
            var message = (MultiCameraImageRequest)request.GetMessage();
            return _api
                .GetCameraImages(message.printer_id, request.GetToken())
                .ContinueWith(task =>
                {
                    var paths = task.Result;
                    // If camera image doesn't exist, return an error
                    if (!File.Exists(paths[0]))
                    {
                        var errorMessage = $"Camera Image does not exist: {paths[0]}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }
                    if (!File.Exists(paths[1]))
                    {
                        var errorMessage = $"Camera Image does not exist: {paths[1]}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the image
                    return new Response<MessageType>(request, MessageType.MULTI_CAMERA_IMAGE_RESP,
                        _messageBuilder.BuildMultiCameraImageResponse(paths));
                });
        }

        /// <summary>
        /// The requested filename goes to the API, which returns a path. Only that returned path is
        /// checked with File.Exists before it reaches the builder.
        /// </summary>
        private Task<Response<MessageType>> HandleGetConfigRequest(Request<MessageType> request)
        {
            var message = (GetConfigRequest)request.GetMessage();
            return _api
                .GetConfig(message.printer_id, message.filename, request.GetToken())
                .ContinueWith(task =>
                {
                    var filePath = task.Result;
                    // If config file doesn't exist, return an error
                    if (!File.Exists(filePath))
                    {
                        var errorMessage = $"Config file does not exist: {filePath}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the config file
                    return new Response<MessageType>(request, MessageType.GET_CONFIG_RESP,
                        _messageBuilder.BuildConfigResponse(filePath));
                });
        }
        /// <summary>
        /// Mirrors HandleGetConfigRequest, but calls GetStatusFile and replies with
        /// GET_STATUS_FILE_RESP.
        /// </summary>
        private Task<Response<MessageType>> HandleGetStatusFileRequest(Request<MessageType> request)
        {
        var message = (GetStatusFileRequest)request.GetMessage();
        return _api
            .GetStatusFile(message.printer_id, message.filename, request.GetToken())
            .ContinueWith(task =>
            {
                var filePath = task.Result;
                // If status file doesn't exist, return an error
                if (!File.Exists(filePath))
                {
                    var errorMessage = $"Status file does not exist: {filePath}";
                    return new Response<MessageType>(request, MessageType.ERROR,
                        _messageBuilder.BuildErrorResponse(errorMessage));
                }

                // Otherwise, return the status file
                return new Response<MessageType>(request, MessageType.GET_STATUS_FILE_RESP,
                    _messageBuilder.BuildGetStatusFileResponse(filePath));
            });
        }
        /// <summary>
        /// Answers by calling AddPrinter with the given IP and an empty driver string, then
        /// reporting only its ConnectedLocally flag. This check therefore runs the same API call
        /// that an add-printer request does.
        /// </summary>
        private Task<Response<MessageType>> HandleCheckIfLocallyConnectedRequest(Request<MessageType> request)
        {
            var message = (CheckIfLocallyConnectedRequest)request.GetMessage();
            return _api
                .AddPrinter(message.ip_address, driver: "", request.GetToken())
                .ContinueWith(task =>
                {
                    // The catch turns a failed AddPrinter, rethrown by task.Result as
                    // AggregateException, into a logged ERROR response. Unlike the history
                    // handlers, the AggregateException itself goes to HandleException, not its
                    // inner exception.
                    try
                    {
                        if (task.Result.ConnectedLocally)
                        {
                            return new Response<MessageType>(request, MessageType.CHECK_IF_LOCALLY_CONNECTED_RESP,
                            _messageBuilder.BuildCheckIfLocallyConnectedResponse(result: true));
                        }
                        else
                        {
                            return new Response<MessageType>(request, MessageType.CHECK_IF_LOCALLY_CONNECTED_RESP,
                            _messageBuilder.BuildCheckIfLocallyConnectedResponse(result: false));
                        }
                    }
                    catch(Exception e)
                    {
                        return HandleException(request, e);
                    }
                });
        }

        /// <summary>
        /// Chooses the API overload by request_type. The value "ondemand" in any letter case passes
        /// the type through; any other value, or an empty or null one, uses the overload without
        /// it. Both branches build the same GET_SANITIZED_LOGS_RESP and echo the request's
        /// watermark.
        /// </summary>
        private Task<Response<MessageType>> HandleGetSanitizedLogsRequest(Request<MessageType> request)
        {
            var message = (SanitizedLogsRequest)request.GetMessage();
            // The null-or-empty test runs first, so ToLower, which uses the current culture, is
            // never called on null.
            if (!string.IsNullOrEmpty(message.request_type) && message.request_type.ToLower() == "ondemand")
            {
                return _api
                .GetSanitizedPrinterFiles(message.printer_id, message.watermark, message.request_type, request.GetToken())
                .ContinueWith(task =>
                {
                    // Return the sanitized logs
                    return new Response<MessageType>(request, MessageType.GET_SANITIZED_LOGS_RESP,
                        _messageBuilder.BuildGetStructuredLogResponse(task.Result, message.watermark));
                });
            }
            else
            {
                return _api
                .GetSanitizedPrinterFiles(message.printer_id, message.watermark, request.GetToken())
                .ContinueWith(task =>
                {
                    // Return the sanitized logs
                    return new Response<MessageType>(request, MessageType.GET_SANITIZED_LOGS_RESP,
                        _messageBuilder.BuildGetStructuredLogResponse(task.Result, message.watermark));
                });
            }
        }
        /// <summary>
        /// The stats payload goes into the response exactly as returned, without MessageBuilder. A
        /// fault in DumpStats faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleDumpStatsRequest(Request<MessageType> request)
        {
            var message = (DumpStatsRequest)request.GetMessage();

            return _api
                .DumpStats(request.GetToken())
                .ContinueWith(
                    task =>
                    {
                        var statsData = task.Result;

                        return new Response<MessageType>(request, MessageType.DUMP_STATS_RESP, new DumpStatsResponse
                        {
                            stats_data = statsData
                        });
                    });
        }

        /// <summary>
        /// The version string goes straight into GetVersionResponse. A failed GetVersion rethrows
        /// on task.Result and faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleGetVersionRequest(Request<MessageType> request)
        {
            return _api
                .GetVersion(request.GetToken())
                .ContinueWith(
                    task =>
                    {
                        var version = task.Result;
                        return new Response<MessageType>(request, MessageType.GET_VERSION_RESP, new GetVersionResponse
                        {
                            version = version
                        });
                    });
        }
        private Task<Response<MessageType>> HandleAddPrinterRequest(Request<MessageType> request)
        {
            var message = (AddPrinterRequest)request.GetMessage();

            return _api
                .AddPrinter(message.printer_ip_address, message.technology, request.GetToken())
                .ContinueWith(task => {
                    // The try/catch turns a failed AddPrinter, rethrown as AggregateException by
                    // task.Result, into a logged ERROR response rather than a faulted task.
                    try
                    {
                        var result = task.Result;
                        return new Response<MessageType>(request, MessageType.ADD_PRINTER_RESP, _messageBuilder.BuildAddPrinterResponse(result));
                    }
                    catch (Exception e)
                    {
                        return HandleException(request, e);
                    }
                });
        }

        /// <summary>
        /// The API result is sent as the response's result.
        /// </summary>
        private Task<Response<MessageType>> HandleVendorAuthRequest(Request<MessageType> request)
        {
            var message = (SendVendorAuthRequest)request.GetMessage();

            return _api
                    .SendVendorAuth(message.user_auth, request.GetToken())
                    .ContinueWith(task =>
                    {
                        // A failed SendVendorAuth rethrows on task.Result inside the try and ends
                        // as a logged ERROR response.
                        try
                        {
                            var result = task.Result;
                            return new Response<MessageType>(request, MessageType.SEND_VENDOR_AUTH_RESP, new SendVendorAuthResponse { result = result });
                        }
                        catch (Exception e)
                        {
                            return HandleException(request, e);
                        }
                    });
        }
        /// <summary>
        /// Flattens the repeated option pairs into a dictionary before calling the API.
        /// Dictionary.Add throws ArgumentException on a repeated option_name and
        /// ArgumentNullException on a null one. Because this happens before any task exists, the
        /// handler throws synchronously. A null result from SubmitPrintJob becomes an ERROR
        /// response, while a fault propagates through task.Result.
        /// </summary>
        private Task<Response<MessageType>> HandleSubmitPrintJobRequest(Request<MessageType> request)
        {
            var message = (SubmitPrintJobRequest)request.GetMessage();
            var dictionary = new Dictionary<string, string>();
            if (message.printer_specific_options != null)
            {
                foreach (var option in message.printer_specific_options)
                {
                    // For example, options (copies, 2) and (duplex, on) produce {copies: 2,
                    // duplex: on}; also adding (copies, 3) would throw.
                    dictionary.Add(option.option_name, option.option_value);
                }
            }

            return _api
                .SubmitPrintJob(message.printer_id, message.filename, message.owner,
                    message.jobname, dictionary, request.GetToken())
                .ContinueWith(task =>
                {
                    var result = task.Result;
                    if (result == null)
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse("Failed to submit print job"));
                    
                    // The API's job object is converted to its protobuf form first, then wrapped
                    // in the submit response.
                    var printJob = _messageBuilder.BuildProtobufPrintJob(result);
                    return new Response<MessageType>(request, MessageType.SUBMIT_PRINT_JOB_RESP,
                        _messageBuilder.BuildSubmitPrintJobResponse(printJob));
                });
        }

        /// <summary>
        /// Sends back the queue as returned after the move, so the caller sees the new order. Every
        /// queue-changing handler in this binding passes false to BuildProtobufPrinterQueue. A
        /// fault in ReorderPrinterQueue rethrows on task.Result and faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleReorderPrinterQueueRequest(Request<MessageType> request)
        {
            var message = (ReorderPrinterQueueRequest)request.GetMessage();
            return _api
                .ReorderPrinterQueue(message.printer_id, message.job_id, message.old_position, message.new_position, request.GetToken())
                .ContinueWith(task =>
                {
                    var result = task.Result;
                    if (result == null)
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse("Failed to reorder printer queue"));
                    
                    return new Response<MessageType>(request, MessageType.REORDER_PRINTER_QUEUE_RESP,
                        _messageBuilder.BuildReorderPrinterQueueResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(result, false)));
                });
        }
        /// <summary>
        /// DeleteQueuedJob receives no cancellation token, so this call does not follow the
        /// request's cancellation.
        /// </summary>
        private Task<Response<MessageType>> HandleDeleteQueuedJobRequest(Request<MessageType> request)
        {
            var message = (DeleteQueuedJobRequest)request.GetMessage();
            return _api
                .DeleteQueuedJob(message.printer_id, message.job_id)
                .ContinueWith(task =>
                {
                    // Status is tested first, so task.Result is read only after a successful run.
                    // For a faulted or cancelled task the || short-circuits and nothing throws
                    // here, which yields a logged ERROR response instead of a faulted task.
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse("Failed to delete job from printer queue"));
                    }

                    var printerQueue = task.Result;
                    return new Response<MessageType>(request, MessageType.DELETE_QUEUED_JOB_RESP,
                        _messageBuilder.BuildDeleteQueuedJobResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false)));
                });
        }

        /// <summary>
        /// Logs why a task-based handler is about to answer ERROR. The last branch also covers
        /// tasks that ran to completion but returned null or false, which callers treat as failure,
        /// so the logged status can read RanToCompletion.
        /// </summary>
        private void LogWarnFailedTask(Request<MessageType> request, Task task)
        {
            if (task.IsFaulted)
            {
                Logger.Warn(task.Exception, "Request {0} (id={1}) failed.  Will probably hide error.",
                    request.GetMessageType(), request.GetRequestId());
            }
            else if (task.IsCanceled)
            {
                Logger.Warn("Request {0} (id={1}) was cancelled", request.GetMessageType(), request.GetRequestId());
            }
            else
            {
                Logger.Warn("Request {0} (id={1}) did not complete as expected but instead {2}",
                    request.GetMessageType(), request.GetRequestId(), task.Status);
            }
        }

        /// <summary>
        /// There is no result check: the authentication result goes to the builder as is. A fault
        /// rethrows on task.Result and faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleAuthenticatePrinterRequest(Request<MessageType> request)
        {
            var message = (AuthenticatePrinterRequest)request.GetMessage();
            return _api
                .AuthenticatePrinter(message.printer_id, request.GetToken())
                .ContinueWith(task => new Response<MessageType>(request, MessageType.AUTHENTICATE_PRINTER_RESP, _messageBuilder.BuildAuthenticatePrinterResponse(task.Result)));
        }

        [Obsolete("Use HandleDumpStatsRequest()")]
        private Task<Response<MessageType>> HandleThreadDumpRequest(Request<MessageType> request)
        {
            // Answers every thread-dump request with ERROR without calling the API, using a task
            // that has already completed.
            var errorResponse = _messageBuilder.BuildErrorResponse("Thread stack dump operation is not supported");
            return Task.FromResult(new Response<MessageType>(request, MessageType.ERROR, errorResponse));
        }

        /// <summary>
        /// Neither GetMetrics nor RunHealthCheck below receives the request token, and their
        /// results reach the builder without null checks.
        /// </summary>
        private Task<Response<MessageType>> HandleMetricsRequest(Request<MessageType> request)
        {
            return _api.GetMetrics().ContinueWith(task => new Response<MessageType>(request, MessageType.METRICS_RESP, _messageBuilder.BuildMetricsResponse(task.Result)));
        }

        private Task<Response<MessageType>> HandleHealthCheckRequest(Request<MessageType> request)
        {
            return _api.RunHealthCheck().ContinueWith(task => new Response<MessageType>(request, MessageType.HEALTHCHECK_RESP, _messageBuilder.BuildHealthCheckResponse(task.Result)));
        }
        /// <summary>
        /// The version comes solely from the API. A fault in GetProtocolVersion rethrows on
        /// task.Result and faults the returned task.
        /// </summary>
        private Task<Response<MessageType>> HandleProtocolVersionRequest(Request<MessageType> request)
        {
            var message = (ProtocolVersionRequest)request.GetMessage();

            return _api
                .GetProtocolVersion(request.GetToken())
                .ContinueWith(
                    task =>
                    {
                        var version = task.Result;
                        return new Response<MessageType>(request, MessageType.PROTOCOL_VERSION_RESP, _messageBuilder.BuildProtocolVersionResponse(version));
                    });
        }

        /// <summary>
        /// Uses async/await, so a faulted UploadFile rethrows its own exception, not an
        /// AggregateException, at the await. That exception reaches the catch, which answers with a
        /// logged ERROR response.
        /// </summary>
        private async Task<Response<MessageType>> HandleUploadFileRequest(Request<MessageType> request)
        {
            var message = (UploadFileRequest)request.GetMessage();
            try
            {
                var task = _api.UploadFile(message.printer_id, message.filename, message.back_office_key, request.GetToken());
                var result = await task;
                // Past the await the task has run to completion, so a false result is what selects
                // this branch. LogWarnFailedTask then logs its last branch with status
                // RanToCompletion.
                if (task.Status != TaskStatus.RanToCompletion || !result)
                {
                    LogWarnFailedTask(request, task);
                    return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to upload file"));
                }
                return new Response<MessageType>(request, 
                    MessageType.UPLOAD_FILE_RESP, new UploadFileResponse { send_result = true});
            }
            catch (Exception e)
            {
                return HandleException(request, e);
            }
        }
        /// <summary>
        /// Same flow as HandleUploadFileRequest, but calls SetLicenseStatus with the license name
        /// and status. A false result or any exception yields an ERROR response.
        /// </summary>
        private async Task<Response<MessageType>> HandleSetEntitlement(Request<MessageType> request)
        {
            var message = (SetLicenseRequest)request.GetMessage();
            try
            {
                var task = _api.SetLicenseStatus(message.printer_id, message.licenseName, message.licenseStatus, request.GetToken());
                var result = await task;
                if (task.Status != TaskStatus.RanToCompletion || !result)
                {
                    LogWarnFailedTask(request, task);
                    return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to SetTimedLicense"));
                }
                return new Response<MessageType>(request,
                    MessageType.SEND_LICENSE_STATUS_RESP, new SetLicenseResponse { send_result = true });
            }
            catch (Exception e)
            {
                return HandleException(request, e);
            }
        }


        /// <summary>
        /// The firmware, license-file and setup-code handlers share one pattern. The printer id,
        /// payload, username and back_office_key go to the API; a non-successful task or a null
        /// status becomes a logged ERROR; otherwise the status object goes to the matching builder.
        /// </summary>
        private Task<Response<MessageType>> HandleSendFirmwareFileRequest(Request<MessageType> request)
        {
            var message = (SendFirmwareFileRequest)request.GetMessage();
            return _api
                .SendFirmwareFile(message.printer_id, message.filename, message.username, message.back_office_key,
                    request.GetToken())
                .ContinueWith(task =>
                    {
                        if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                        {
                            LogWarnFailedTask(request, task);
                            return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to send firmware file"));
                        }
                        
                        var status = task.Result;
                        return new Response<MessageType>(request, MessageType.SEND_FIRMWARE_FILE_RESP, _messageBuilder.BuildSendFirmwareFileResponse(status));
                    });
        }

        /// <summary>
        /// Same pattern as HandleSendFirmwareFileRequest, using SendLicenseFile and
        /// SEND_LICENSE_FILE_RESP.
        /// </summary>
        private Task<Response<MessageType>> HandleSendLicenseFileRequest(Request<MessageType> request)
        {
            var message = (SendLicenseFileRequest)request.GetMessage();
            return _api
                .SendLicenseFile(message.printer_id, message.filename, message.username, message.back_office_key,
                    request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to send license file"));
                    }

                    var status = task.Result;
                    return new Response<MessageType>(request, MessageType.SEND_LICENSE_FILE_RESP, _messageBuilder.BuildSendLicenseFileResponse(status));
                });
        }
        /// <summary>
        /// Same pattern again, passing setupcode where the firmware handler passes a filename.
        /// </summary>
        private Task<Response<MessageType>> HandleSendSetupCodeRequest(Request<MessageType> request)
        {
            var message = (SendSetupCodeRequest)request.GetMessage();
            return _api
                .SendSetupCode(message.printer_id, message.setupcode, message.username, message.back_office_key,
                    request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to send setup code"));
                    }

                    var status = task.Result;
                    return new Response<MessageType>(request, MessageType.SEND_SETUP_CODE_RESP, _messageBuilder.BuildSendSetupCodeResponse(status));
                });
        }


        /// <summary>
        /// No token is passed. A false result means failure and becomes ERROR, so a successful
        /// response always carries true. A fault rethrows on task.Result and faults the returned
        /// task.
        /// </summary>
        private Task<Response<MessageType>> HandleRemoveOfflinePrinterRequest(Request<MessageType> request)
        {
            var message = (RemoveOfflinePrinterRequest)request.GetMessage();
            return _api
                .RemoveOfflinePrinter(message.printer_id)
                .ContinueWith(task =>
                {
                    var result = task.Result;

                    if (!result)
                    {
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse("Failed to remove offline printer"));
                    }

                    return new Response<MessageType>(request, MessageType.REMOVE_OFFLINE_PRINTER_RESP,
                        _messageBuilder.BuildRemoveOfflinePrinterResponse(result));
                });
        }

        private Task<Response<MessageType>> HandlePrinterHistoryRequest(Request<MessageType> request)
        {
            var message = (PrinterHistoryRequest)request.GetMessage();

            // Zero is treated as unset and widened to int.MaxValue. For example, max_job_count 0
            // asks for all history, while 25 asks for at most 25 jobs.
            var historyJobCount = message.max_job_count;

            // Assume 0 means default value so we want to return the maximum number of jobs.
            if (historyJobCount == 0)
                historyJobCount = int.MaxValue;

            // The watermark goes to the API along with the count. Outcomes follow the same
            // three-way split as HandleJobHistoryFileRequest.
            return _api
                .GetHistory(message.printer_id, historyJobCount, message.watermark, request.GetToken())
                .ContinueWith(
                    task =>
                    {
                        // If there's a valid result, return job history
                        return (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                            ? new Response<MessageType>(request, MessageType.PRINTER_HISTORY_RESP,
                                _messageBuilder.BuildPrinterHistoryResponse(task.Result))
                            // If there's no exception and no result, return error message
                            : task.Exception == null
                                ? new Response<MessageType>(request, MessageType.ERROR,
                                    _messageBuilder.BuildErrorResponse("Failed to get printer history"))
                                // If there's an exception, handle it
                                : HandleException(request, task.Exception.InnerException);
                    });
        }

        /// <summary>
        /// The API result may be either an absolute URL or a local file path, and both forms are
        /// accepted.
        /// </summary>
        private Task<Response<MessageType>> HandleJobImageRequest(Request<MessageType> request)
        {
            var message = (JobImageRequest)request.GetMessage();
            return _api
                .GetJobImage(message.printer_id, message.job_id, request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || string.IsNullOrWhiteSpace(task.Result)
                            || !Uri.IsWellFormedUriString(task.Result, UriKind.Absolute) // URL string
                            && !File.Exists(task.Result))  // file path
                    {
                        LogWarnFailedTask(request, task);
                        var errorMessage = $"Job Image does not exist: {task.Result}, ex: {task.Exception?.ToString()}";
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(errorMessage));
                    }

                    // Otherwise, return the image
                    return new Response<MessageType>(request, MessageType.JOB_IMAGE_RESP,
                        _messageBuilder.BuildJobImageResponse(task.Result));
                });
        }

        /// <summary>
        /// Pause, resume, reschedule, restart and clear all return the printer queue after the
        /// change. An unsuccessful task or a null queue gives a logged ERROR; otherwise the queue
        /// is converted and sent with the printer id.
        /// </summary>
        private Task<Response<MessageType>> HandlePauseJobRequest(Request<MessageType> request)
        {
            var message = (PauseJobRequest)request.GetMessage();
            return _api
                .PauseJob(message.printer_id, message.job_id, request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to pause job"));
                    }
                    var printerQueue = task.Result;
                    return new Response<MessageType>(request, MessageType.PAUSE_JOB_RESP, _messageBuilder.BuildPauseJobResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false)));
                });
        }

        private Task<Response<MessageType>> HandleResumeJobRequest(Request<MessageType> request)
        {
            var message = (ResumeJobRequest)request.GetMessage();
            // Differs from pause only in also forwarding slice_number to the API.
            return _api
                .ResumeJob(message.printer_id, message.job_id, message.slice_number, request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to resume job"));
                    }
                    var printerQueue = task.Result;
                    return new Response<MessageType>(request, MessageType.RESUME_JOB_RESP, _messageBuilder.BuildResumeJobResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false)));
                });
        }

        private Task<Response<MessageType>> HandleRescheduleJobStartRequest(Request<MessageType> request)
        {
            var message = (RescheduleJobStartRequest)request.GetMessage();
            // start_delay_seconds is forwarded unchanged with the printer and job ids.
            return _api
                .SetNewJobStartDelay(message.printer_id, message.job_id, message.start_delay_seconds, request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to reschedule job start time"));
                    }
                    var printerQueue = task.Result;
                    return new Response<MessageType>(request, MessageType.RESCHEDULE_JOB_START_RESP, _messageBuilder.BuildRescheduleJobSartResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false)));
                });
        }

        private Task<Response<MessageType>> HandleRestartJobRequest(Request<MessageType> request)
        {
            var message = (RestartJobRequest)request.GetMessage();
            // The request's owner is forwarded along with the job id.
            return _api
                .RestartJob(message.printer_id, message.job_id, message.owner, request.GetToken())
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to restart job"));
                    }
                    var printerQueue = task.Result;
                    var responseMessage = _messageBuilder.BuildRestartJobResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false));
                    return new Response<MessageType>(request, MessageType.RESTART_JOB_RESP, responseMessage);
                });
        }

        /// <summary>
        /// Only the printer id is sent; no job id is involved.
        /// </summary>
        private Task<Response<MessageType>> HandleClearQueueRequest(Request<MessageType> request)
        {
            var message = (ClearQueueRequest)request.GetMessage();
            return _api
                .ClearQueue(message.printer_id, request.GetToken())
                .ContinueWith(task =>
                    {
                        if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                        {
                            LogWarnFailedTask(request, task);
                            return new Response<MessageType>(request, MessageType.ERROR, _messageBuilder.BuildErrorResponse("Failed to clear queue"));
                        }
                        var printerQueue = task.Result;
                        var responseMessage = _messageBuilder.BuildClearQueueResponse(message.printer_id, _messageBuilder.BuildProtobufPrinterQueue(printerQueue, false));
                        return new Response<MessageType>(request, MessageType.CLEAR_QUEUE_RESP, responseMessage);
                    });
        }
        /// <summary>
        /// The Pause call starts as soon as the arguments are evaluated, before
        /// HandlePrinterCommand attaches its continuation. The same holds for the delete-history
        /// and stand-by handlers below.
        /// </summary>
        private Task<Response<MessageType>> HandlePausePrinterRequest(Request<MessageType> request)
        {
            var message = (PausePrinterRequest)request.GetMessage();
            return HandlePrinterCommand(
                request,
                _api.Pause(message.printer_id, message.user, cancellationToken: request.GetToken()),
                message.printer_id,
                "Failed to pause printer ",
                MessageType.PAUSE_PRINTER_RESP);
        }

        private Task<Response<MessageType>> HandleDeleteJobHistoryRequest(Request<MessageType> request)
        {
            var message = (DeleteJobHistoryRequest)request.GetMessage();
            return HandlePrinterCommand(
                request,
                _api.DeleteJobHistory(message.printer_id, message.user, cancellationToken: request.GetToken()),
                message.printer_id,
                "Failed to delete job history ",
                MessageType.DELETE_JOB_HISTORY_RESP);
        }

        /// <summary>
        /// mode is the only field sent beyond what the pause handler sends.
        /// </summary>
        private Task<Response<MessageType>> HandleStandByModeRequest(Request<MessageType> request)
        {
            var message = (StandByModeRequest)request.GetMessage();
            return HandlePrinterCommand(
                request,
                _api.SetStandByMode(message.printer_id, message.user, message.mode, cancellationToken: request.GetToken()),
                message.printer_id,
                "Failed to change stand by mode",
                MessageType.STAND_BY_MODE_RESP);
        }

        /// <summary>
        /// Shared completion for commands that return a (success flag, printer status) tuple. An
        /// unsuccessful task or a null tuple yields ERROR, with comment used verbatim as the
        /// message. Otherwise the whole tuple, including a false flag, goes to
        /// BuildPrinterStatusCommandResponse under respCode.
        /// </summary>
        private Task<Response<MessageType>> HandlePrinterCommand(Request<MessageType> request,
            Task<Tuple<bool, PrinterService.PrinterStatus>> statusCommandTask, string printerId, string comment, MessageType respCode)
        {
            return statusCommandTask
                .ContinueWith(task =>
                {
                    if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
                    {
                        LogWarnFailedTask(request, task);
                        return new Response<MessageType>(request, MessageType.ERROR,
                            _messageBuilder.BuildErrorResponse(comment));
                    }

                    var result = task.Result;
                    var responseMessage = _messageBuilder.BuildPrinterStatusCommandResponse(printerId, result);
                    return new Response<MessageType>(request, respCode, responseMessage);
                });
        }
        /// <summary>
        /// Addresses the printer by IP address and technology rather than by printer id. A failed
        /// upload rethrows on task.Result inside the try and becomes a logged ERROR response
        /// through HandleException.
        /// </summary>
        private Task<Response<MessageType>> HandleSendNeutralPrinterFirmwareFileRequest(Request<MessageType> request)
        {
            var message = (SendNeutralPrinterFirmwareFileRequest)request.GetMessage();
            return _api
                .SendNeutralPrinterFirmwareFile(message.printer_ip_address, message.technology, message.filename, message.username, message.back_office_key,
                    request.GetToken())
                .ContinueWith(task =>
                    {
                        try
                        {

                            var result = task.Result;
                            return new Response<MessageType>(request, MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_RESP, _messageBuilder.BuildSendNeutralPrinterFirmwareFileResponse(result));
                        }
                        catch (Exception e)
                        {
                            return HandleException(request, e);
                        }
                    });
        }
    }
}
