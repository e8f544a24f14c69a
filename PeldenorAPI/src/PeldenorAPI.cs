/*
 * Gives managed callers the native slicing and build-file engine. The constructor points the DLL
 * search path and the process's STRATADIR variable at the engine folders, and only then creates
 * the application and build-file handler. Synchronous methods forward to _application, and
 * build-file work goes to _peldenorCmb under its own monitor; many of them call Reset first. The
 * Task-returning overloads wrap those synchronous calls in PeldenorOperation with a list of
 * expected stages. RegisterTask and UnregisterTask track the single current job that
 * CancelCurrentJob cancels, while Start and Stop attach and detach the logging handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using NLog;
using PeldenorAPI.Interop;
using Telnedex;
using Telnedex.Cmb;
using Telnedex.Model;
using Telnedex.Structs;
using PeldenorApplication = PeldenorAPI.Interop.PeldenorApplication;
using PeldenorCmb = PeldenorAPI.Interop.PeldenorCmb;

namespace PeldenorAPI
{
    /// <summary>
    /// Wraps one native engine application and one build-file handler. Build-file calls are
    /// serialized on _peldenorCmb, and at most one registered job runs at a time.
    /// </summary>
    public class PeldenorApi
    {
        /// <summary>
        /// One static logger, shared by every instance, receives engine errors, trace output and
        /// diagnostic info.
        /// </summary>
        public static readonly Logger Logger = LogManager.GetLogger("PeldenorApi");

        /// <summary>
        /// The engine folder that DllUtils.UpdateSearchPath reports; NtDir exposes it and the
        /// version lookup reads peldenor.dll from it.
        /// </summary>
        private readonly string _path;
        /// <summary>
        /// The folder that was also written to STRATADIR; StrataDir exposes it.
        /// </summary>
        private readonly string _strataDir;

        private readonly Version _version;

        private readonly PeldenorApplication _application;
        private readonly PeldenorCmb _peldenorCmb;
        /// <summary>
        /// The job registered at the moment, or null; read and written only while _operationLock is
        /// held.
        /// </summary>
        private PeldenorJob _job;

        /// <summary>
        /// Passed to the native generate calls and to PeldenorOperation as debugStages.
        /// </summary>
        private readonly bool _debug;

        /// <summary>
        /// The capacity of the buffer in UpdatePassword and the size passed to the native call, so
        /// the two always match.
        /// </summary>
        private const int UpdatePasswordMax = 128;

        /// <summary>
        /// An existing directory maps to its parent; any other path is taken as a file, and the
        /// parent of its folder is returned. Example: if C:\app\bin exists, it gives C:\app, and
        /// C:\app\bin\peldenor.dll gives C:\app\bin, then C:\app.
        /// </summary>
        private static string StrataDirLocation(string currentDir)
        {
            return Directory.GetParent(Directory.Exists(currentDir) ?
                new DirectoryInfo(currentDir).FullName : Directory.GetParent(currentDir).FullName).FullName;
        }

        /// <summary>
        /// Guards only _job; build-file calls lock _peldenorCmb instead, so registering a job and a
        /// build-file call do not wait on each other.
        /// </summary>
        private readonly object _operationLock = new object();

        public PeldenorApi(string dllPath, bool debug = false)
        {
            string peldenorPath;
            // A failed update throws before STRATADIR is set or any native object is created.
            if (!DllUtils.UpdateSearchPath(dllPath, out peldenorPath))
            {
                throw new ArgumentException("Failed to update dll search path:" + dllPath);
            }


            string strataDir = StrataDirLocation(dllPath);
            // The variable is set for the whole process, so a second instance overwrites the value
            // the first one set. It is set before PeldenorApplication and PeldenorCmb are
            // constructed, so both start with it in place.
            Environment.SetEnvironmentVariable("STRATADIR", strataDir, EnvironmentVariableTarget.Process);

            _path = peldenorPath;
            _strataDir = strataDir;

            // Reads peldenor.dll's file version from the resolved engine folder; a null folder falls
            // back to a relative path.
            _version = ToSystemVersion(GetPeldenorVersion(peldenorPath));

            // The logging handlers are not attached here; Start does that.
            _application = new PeldenorApplication();
            _peldenorCmb = new PeldenorCmb(_application, strataDir); 
            _debug = debug;
        }

        public Version Version => _version;

        public static Version ToSystemVersion(FileVersionInfo version)
        {
            return new Version(version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart);
        }

        private static FileVersionInfo GetPeldenorVersion(string searchPath)
        {
            // FileVersionInfo.GetVersionInfo throws FileNotFoundException when the file is
            // missing, so construction fails in that case.
            return FileVersionInfo.GetVersionInfo(Path.Combine(searchPath ?? string.Empty, "peldenor.dll"));
        }

        /// <summary>
        /// These three events keep no storage of their own: add and remove go straight to
        /// _application, so handlers stay attached to the native wrapper.
        /// </summary>
        internal event MessageEventHandler MessageEvent
        {
            add { _application.MessageEvent += value; }
            remove { _application.MessageEvent -= value; }
        }

        internal event MessageEventHandler ErrorEvent
        {
            add { _application.ErrorEvent += value; }
            remove { _application.ErrorEvent -= value; }
        }

        internal event ProgressEventHandler ProgressEvent
        {
            add { _application.ProgressEvent += value; }
            remove { _application.ProgressEvent -= value; }
        }

        /// <summary>
        /// Writes text and percent joined by a colon, so "Slicing" at 40 logs "Slicing:40"; the
        /// string is built only when trace logging is on.
        /// </summary>
        private void OnProgress(object sender, ProgressEventArgs e)
        {
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(e.Text + ":" + e.Percent);
            }
        }

        private void OnMessage(object sender, MessageEventArgs e)
        {
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(e.Text);
            }
        }

        /// <summary>
        /// Not gated on a level check like the other two handlers; NLog's own configuration still
        /// decides whether the line is written.
        /// </summary>
        private void OnError(object sender, MessageEventArgs e)
        {
            Logger.Error(e.Text);
        }

        public bool Interrupted()
        {
            return _application.Interrupted();
        }

        /// <summary>
        /// The enum goes to the engine as its int value, for example Cmb as 8.
        /// </summary>
        public Dictionary<string, string> RequiredParameterAliases(OperationType operation, string modelerType)
        {
            return _application.RequiredParameterAliases((int) operation, modelerType);
        }


        /// <summary>
        /// Blocks until the engine returns. Diagnostic info is logged, but the response goes back
        /// to the caller either way, so callers must inspect it for failures.
        /// </summary>
        public GenerateCmbResponse Generate(string user, string parametersFile, OperationType operation, string stlFile, string jobPath, string jobName, bool unitsMM, ProcessingStageType initialProcessingStage)
        {
            var response = _application.Generate(user, parametersFile, (int) operation, stlFile, jobPath, jobName, unitsMM, true, _debug, initialProcessingStage);
            ErrorUtils.logDiagnosticError(Logger, response.diagnostic_info);

            return response;
        }

        /// <summary>
        /// Unlike Generate, this overload logs no diagnostic info.
        /// </summary>
        public GenerateSlicesResponse GenerateSlices(string user, string parametersFile, List<OperationType> operationsToDo, string stlFile, string jobPath, string jobName, bool unitsMM)
        {
            return _application.GenerateSlices(user, parametersFile, operationsToDo, stlFile, jobPath, jobName, unitsMM, true, _debug);
        }

        public string NtDir => _path;

        public string StrataDir => _strataDir;

        /// <summary>
        /// The values are powers of two (1, 2, 4, 8). Each upper-case alias shares its value with a
        /// stage name, so SLICE equals Support and gets the same handling everywhere, and ToString
        /// on a shared value may print either name.
        /// </summary>
        public enum OperationType
        {
            Slice = 1,
            Support = 2,
            Toolpath = 4,
            Cmb = 8,
            // Names the build service uses, in the same order.
            GENERATE_SLICES = Slice,
            SLICE = Support,
            EXPORT = Toolpath,
            GENERATE_CMB = Cmb
        }
        
        /// <summary>
        /// Each call adds the handlers again, so calling it twice logs every event twice until Stop
        /// has been called twice. It returns true unconditionally.
        /// </summary>
        public bool Start()
        {
            _application.ErrorEvent += OnError;
            _application.MessageEvent += OnMessage;
            _application.ProgressEvent += OnProgress;
            return true;
        }

        public void Interrupt()
        {
            _application.Interrupt();
        }

        /// <summary>
        /// Many build-file methods call this before taking the _peldenorCmb lock, and RegisterTask
        /// calls it after a job is registered.
        /// </summary>
        public void Reset()
        {
            _application.Reset();
        }

        /// <summary>
        /// Takes no Reset. The arguments reach the handler in the order placements then envelope,
        /// the reverse of this method's parameters.
        /// </summary>
        public Vector CalculatePurgePartPlacement(BuildEnvelope envelope, PlacementInfo[] placements)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.CalculatePurgePartPlacement(placements, envelope);
            }
        }

        public MergeCmbsResponse PackAndMergeCMBs(PrinterType printerType, BuildEnvelope envelope, 
            CmbVersion modelerCmbVersion, bool supportsVariableWidthRemnantFill,
            PlacementInfo[] input, double partGutter, PlacementInfo ppInput, 
            CmbVersion? outputVersion, string outputFilename,
            DataUrl imageData, int[] zPauses, bool confidential, 
            string userId, bool cmbLock, string modellerSerialNumber, string controllerSwVersion, bool variableWidth,
            SimulationInfo simulationInfo)
        {
            // Reset runs before the lock is taken, not inside it.
            Reset();
            MergeCmbsResponse response;
            lock (_peldenorCmb)
            {
                response = _peldenorCmb.MergeCMBs(printerType, input, partGutter, ppInput, outputVersion, outputFilename, imageData, zPauses,
                    confidential, userId, cmbLock, modellerSerialNumber, controllerSwVersion, variableWidth, envelope, modelerCmbVersion,
                    supportsVariableWidthRemnantFill, simulationInfo);
            }
            // Logging happens after the lock is released, so other callers can use the handler
            // while this runs.
            ErrorUtils.logDiagnosticError(Logger, response.diagnostic_info);

            return response;
        }

        /// <summary>
        /// Reuses MergeCMBs with a single placement and passes null or false for the purge part,
        /// image, pauses, user and controller fields and simulation. The response is discarded, so
        /// its diagnostic info is not logged.
        /// </summary>
        public void UpdateCMB(PrinterType printerType, BuildEnvelope envelope, 
            CmbVersion modelerCmbVersion, bool supportsVariableWidthRemnantFill,
            PlacementInfo cmbInfoInput, int packGutter,
            CmbVersion? outputVersion, string outputFilename, bool variableWidth)
        {
            Reset();
            lock (_peldenorCmb)
            {
                _peldenorCmb.MergeCMBs(printerType, new[] {cmbInfoInput}, packGutter, null, outputVersion, outputFilename, null,
                    null, false, null, false, null, null, variableWidth, envelope, modelerCmbVersion, 
                    supportsVariableWidthRemnantFill, null);
            }
        }

        /// <summary>
        /// Returns the integer pairs that ValidateSilhouettes reports for the placements, checked
        /// with the given gutter inside the envelope.
        /// </summary>
        public IEnumerable<Tuple<int, int>> ListCMBIntersections(PrinterType printerType,
            BuildEnvelope envelope, PlacementInfo[] placements, double partGutter)
        {
            Reset();
            lock (_peldenorCmb)
            {
                return _peldenorCmb.ValidateSilhouettes(printerType, placements, envelope, partGutter);
            }
        }

        /// <summary>
        /// The tower work runs in CmbTowerOperations with the locked handler. cmbFileSources is
        /// passed ahead of towerType, in a different order from this method's parameters.
        /// </summary>
        public GeneratePurgePartResponse GenerateTower(PrinterType printerType, BuildEnvelope envelope, double packGutter,
            CmbTowerType towerType, CmbTowerHeight towerHeight, string[] cmbFileSources, bool supportOnEveryLayer, 
            CmbTowerSupportHeight towerSupportHeight)
        {
            Reset();

            GeneratePurgePartResponse response;
            lock (_peldenorCmb)
            {
                response = CmbTowerOperations.GenerateTower(_peldenorCmb, printerType, envelope, packGutter,
                    cmbFileSources, towerType, towerHeight, supportOnEveryLayer, towerSupportHeight);
            }
            ErrorUtils.logDiagnosticError(Logger, response.diagnostic_info);
			
            return response;
        }

        /// <summary>
        /// Unlike the tower generators, this logs no diagnostic info.
        /// </summary>
        public List<ExtruderInfo> GetExtruderList(PrinterType printerType, string[] cmbFileSources)
        {
            Reset(); 
   
            lock (_peldenorCmb)
            {
                return CmbTowerOperations.GetExtruderList(_peldenorCmb, printerType, cmbFileSources);
            }
        }

        /// <summary>
        /// Takes its settings from parametersFile rather than an envelope and gutter, and logs
        /// diagnostics after the lock is released like GenerateTower.
        /// </summary>
        public GeneratePurgePartResponse GenerateMultiextruderTower(PrinterType printerType, string parametersFile, CmbTowerHeight towerHeight, string[] cmbFileSources)
        {
            Reset();

            GeneratePurgePartResponse response;
            lock (_peldenorCmb)
            {
                response = CmbTowerOperations.GenerateMultiExtruderTower(_peldenorCmb, printerType, parametersFile,
                    cmbFileSources, towerHeight);
            }
            ErrorUtils.logDiagnosticError(Logger, response.diagnostic_info);

            return response;
        }

        /// <summary>
        /// The single DiagnosticInfo is wrapped in a list because logDiagnosticError is given a
        /// list elsewhere in this class; it is logged after the lock is released.
        /// </summary>
        public ICmbInfo GetCmbInfo(string cmbFilePath, bool includeContours)
        {
            ICmbInfo cmbInfo;
            lock (_peldenorCmb)
            {
                cmbInfo = _peldenorCmb.GetCmbInfo(cmbFilePath, includeContours);
            }
            List<DiagnosticInfo> diagnosticInfoList = new List<DiagnosticInfo>() { cmbInfo.DiagnosticInfo };
            ErrorUtils.logDiagnosticError(Logger, diagnosticInfoList);
            return cmbInfo;
        }

        /// <summary>
        /// A query with no Reset, taken under the same lock as every other call to the handler.
        /// </summary>
        public PurgePartData GetPurgePartData(PrinterType type, double[] sacTowerHeightLimits, string partMaterial, double zHeight, CmbTowerType towerType)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.GetPurgePartData(type, sacTowerHeightLimits, partMaterial, zHeight, towerType);
            }
        }

        /// <summary>
        /// This and the four height-limit getters below read one property each under the handler
        /// lock and do not call Reset.
        /// </summary>
        public double[] SacTowerHeightLimits()
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.SacTowerHeightLimits;
            }
        }

        public double BaseLineSacTowerHeightLimit()
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.BaseLineSacTowerHeightLimit;
            }
        }

        public double NoBaseSacTowerHeightLimit()
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.NoBaseSacTowerHeightLimit;
            }
        }

        public double SmallBaseSacTowerHeightLimit()
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.SmallBaseSacTowerHeightLimit;
            }
        }

        public double LargeBaseSacTowerHeightLimit()
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.LargeBaseSacTowerHeightLimit;
            }
        }

        /// <summary>
        /// Like the other capability queries below, it forwards under the lock without Reset.
        /// </summary>
        public bool IsSeparateSacTowerBaseSupported(PrinterType type)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.IsSeparateSacTowerBaseSupported(type);
            }
        }

        public CmbVersion GetCmbVersion(string modelerType)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.GetCmbVersion(modelerType);
            }
        }

        public bool isCameraSupported(string modelerType)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.isCameraSupported(modelerType);
            }
        }

        /// <summary>
        /// Forwards the z height, tower height and material to the handler, which decides whether
        /// the tower gets a separate base.
        /// </summary>
        public bool ShouldUseSeparateBaseForSacTower(PrinterType type, double zHeight, double towerHt, string partMaterial)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.ShouldUseSeparateBaseForSacTower(type, zHeight, towerHt, partMaterial);
            }
        }

        public CmbLayerChangeInfo GetCmbLayerInfo(string cmbFilePath, bool fullHeightSacPart)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.GetCmbLayerInfo(cmbFilePath, fullHeightSacPart);
            }
        }

        public CmbImageList GetCmbImageList(string cmbFilename)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.GetCmbImageList(cmbFilename);
            }
        }

        /// <summary>
        /// Returns the pause heights stored in the named build file, as the handler reports them.
        /// </summary>
        public int[] getCmbZPauses(string cmbFilename)
        {
            lock (_peldenorCmb)
            {
                return _peldenorCmb.getCmbZPauses(cmbFilename);
            }
        }

        /// <summary>
        /// Not locked on _peldenorCmb; it reads through _application. Failures are logged, then
        /// rethrown unchanged.
        /// </summary>
        public T ReadCmb<T>(string cmbFilePath, ICmbReader<T> reader)
        {
            try
            {
                // A new CmbProcessor is built on each call, so separate reads keep no state
                // between them.
                return new CmbProcessor<T>(_application, cmbFilePath, reader).process();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error reading cmb");
                throw;
            }

        }

        /// <summary>
        /// Removes one copy of each handler that Start added.
        /// </summary>
        public void Stop()
        {
            _application.ErrorEvent -= OnError;
            _application.MessageEvent -= OnMessage;
            _application.ProgressEvent -= OnProgress;
        }

        /// <summary>
        /// Throws if any job is registered, including when the same job registers twice. Reset runs
        /// after the lock is released, and only after registration succeeds.
        /// </summary>
        internal void RegisterTask(PeldenorJob job)
        {
            lock (_operationLock)
            {
                if (_job != null)
                {
                    throw new ArgumentException("Job is already running");
                }

                _job = job;
            }
            Reset();
        }

        /// <summary>
        /// Throws unless the given job is the one registered, so unregistering when no job is
        /// registered also throws (unless null is passed). On success the slot is free for the next
        /// RegisterTask.
        /// </summary>
        internal void UnregisterTask(PeldenorJob job)
        {
            lock (_operationLock)
            {
                if (_job != job)
                {
                    throw new ArgumentException("Another Job is already running");
                }

                _job = null;
            }
        }

        /// <summary>
        /// Async wrapper. The work runs through PeldenorOperation, which reports the stages listed for
        /// Slice.
        /// </summary>
        public Task<GenerateSlicesResponse> GenerateSlices(string user, string parametersFile, List<OperationType> operationsToDo, string stlFile, string jobPath,  string jobName, bool unitsMM = true,
                            Action<OperationMessage> notify = null, Action<OperationProgress> progress = null, uint progressReportInterval = 10)
        {
            // The lambda calls GenerateSlices with seven arguments, which binds to the synchronous
            // overload: C# prefers the candidate that needs no optional parameters filled in.
            var request = new PeldenorOperation<GenerateSlicesResponse>(
                this,
                action: () =>
                {
                    GenerateSlicesResponse response = GenerateSlices(user, parametersFile, operationsToDo, stlFile, jobPath,  jobName, unitsMM);

                    return response;
                },
                notify: notify,
                progress: progress,
                operationsCompleted: OperationsFromType(OperationType.Slice),
                finalOperation: JobOperations.S_Jo_Init,
                debugStages: _debug,
                progressReportInterval: progressReportInterval
                );

            // The task starts at S_Jo_Init, which is also the finalOperation given above.
            return request.CreateTask(JobOperations.S_Jo_Init);
        }

        /// <summary>
        /// Each list adds stages to the previous one and ends with S_Jo_GenerateSlices: Slice has
        /// 2, Support 3, Toolpath 6 and Cmb 7. Aliases get the list of the name they equal, so
        /// EXPORT gets the Toolpath list. Any other integer cast to OperationType throws.
        /// </summary>
        private static List<JobOperations> OperationsFromType(OperationType operation)
        {
            switch (operation)
            {
                case OperationType.Slice:
                    return new List<JobOperations>
                        {JobOperations.S_Jo_Init, JobOperations.S_Jo_GenerateSlices};
                case OperationType.Support:
                    return new List<JobOperations>
                        {JobOperations.S_Jo_Init, JobOperations.S_Jo_OrientParts, JobOperations.S_Jo_GenerateSlices};
                case OperationType.Toolpath:
                    return new List<JobOperations>
                    {
                        JobOperations.S_Jo_Init, JobOperations.S_Jo_OrientParts, JobOperations.S_Jo_GenerateSupports,
                        JobOperations.S_Jo_GenerateSurfaces, JobOperations.S_Jo_GenerateRoad,JobOperations.S_Jo_GenerateSlices
                    };
                case OperationType.Cmb:
                    return new List<JobOperations>
                    {
                        JobOperations.S_Jo_Init, JobOperations.S_Jo_OrientParts, JobOperations.S_Jo_GenerateSupports,
                        JobOperations.S_Jo_GenerateSurfaces, JobOperations.S_Jo_GenerateRoad,
                        JobOperations.S_Jo_PackPlacement,JobOperations.S_Jo_GenerateSlices
                    };
                default:
                    throw new ArgumentException(operation.ToString());
            }
        }

        /// <summary>
        /// OperationsFromType runs while the operation is built, so an unknown operation throws
        /// before any task exists. The GenerateCmbResponse is dropped and result() runs only after
        /// Generate returns, so it can read whatever the run wrote.
        /// </summary>
        public Task<T> Generate<T>(string user,  string parametersFile, string stlFile, string jobPath, string jobName, ProcessingStageType initialProcessingStage, Func<T> result, OperationType operation = OperationType.Cmb,
            bool unitsMM = true, Action<OperationMessage> notify = null, Action<OperationProgress> progress = null, uint progressReportInterval = 10)
        {
            var request = new PeldenorOperation<T>(
                this,
                action: () =>
                {
                    Generate(user,  parametersFile, operation, stlFile, jobPath, jobName, unitsMM, initialProcessingStage);

                    return result();
                },
                notify: notify,
                progress: progress,
                operationsCompleted: OperationsFromType(operation),
                finalOperation: JobOperations.S_Jo_Init,
                debugStages: _debug,
                progressReportInterval: progressReportInterval
                 );

            return request.CreateTask(JobOperations.S_Jo_Init);
        }

        /// <summary>
        /// Same as Generate&lt;T&gt;, except that the engine's response is handed to result for
        /// conversion into T.
        /// </summary>
        public Task<T> GenerateCmbTask<T>(string user, string parametersFile, string stlFile, string jobPath, string jobName, ProcessingStageType initialProcessingStage, Func<GenerateCmbResponse, T> result, OperationType operation = OperationType.Cmb,
            bool unitsMM = true, Action<OperationMessage> notify = null, Action<OperationProgress> progress = null, uint progressReportInterval = 10)
        {
            var request = new PeldenorOperation<T>(
                this,
                action: () =>
                {
                    GenerateCmbResponse response = Generate(user, parametersFile, operation, stlFile, jobPath, jobName, unitsMM, initialProcessingStage);
                    return result(response);
                },
                notify: notify,
                progress: progress,
                operationsCompleted: OperationsFromType(operation),
                finalOperation: JobOperations.S_Jo_Init,
                debugStages: _debug,
                progressReportInterval: progressReportInterval
                 );

            return request.CreateTask(JobOperations.S_Jo_Init);
        }

        /// <summary>
        /// Calls the application directly, with no Reset, no lock and no diagnostic logging.
        /// </summary>
        public bool GeneratePurgePartRepresentation(string parametersFile, double height, string outputFilePath)
        {
            return _application.GeneratePurgePartRepresentation(parametersFile, height, outputFilePath);
        }

        /// <summary>
        /// Reports the single S_Jo_LoadPartFile stage. progressReportInterval defaults to 1 here
        /// instead of 10.
        /// </summary>
        public Task<List<Rotation>> ListCandidateOrientations(AutoOrientType type, string stlFile, double? selfSupportAngle, BuildEnvelope buildEnvelope, 
            bool unitsMM = true, Action<OperationMessage> notify = null, Action<OperationProgress> progress = null, uint progressReportInterval = 1)
        {
            var request = new PeldenorOperation<List<Rotation>>(
                this,
                action: () =>
                {
                    return ListCandidateOrientationsAction(type, stlFile, selfSupportAngle, buildEnvelope, unitsMM);
                },
                notify: notify,
                progress: progress,
                operationsCompleted: new List<JobOperations>{JobOperations.S_Jo_LoadPartFile},
                finalOperation: JobOperations.S_Jo_LoadPartFile,
                debugStages: _debug,
                progressReportInterval: progressReportInterval
                 );

            return request.CreateTask(JobOperations.S_Jo_LoadPartFile);
        }

        /// <summary>
        /// Maps each search type to one engine call. MinimumFillTime uses MaximumHorizontalArea,
        /// and any value not listed falls to AutoFitEnvelope. Only the minimum-support,
        /// dimensional-accuracy and auto-fit calls use the envelope.
        /// </summary>
        private List<Rotation> ListCandidateOrientationsAction(AutoOrientType type, string stlFile, double? selfSupportAngle, BuildEnvelope buildEnvelope, bool unitsMM = true)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug("Running autoorient search:" + type + " for: " + stlFile);
            }

            switch (type)
            {
                case AutoOrientType.MinimumSupport:
                    if (!selfSupportAngle.HasValue)
                    {
                        // A null angle makes the message end right after the colon, since a null
                        // double? appends nothing.
                        throw new ArgumentException("Invalid self support angle: " + selfSupportAngle);
                    }
                    // .Value cannot throw here because the null case was rejected above.
                    return _application.MinimumSupportVolume(stlFile, unitsMM, buildEnvelope.width, buildEnvelope.depth, buildEnvelope.height, selfSupportAngle.Value);
                case AutoOrientType.MaximumDimensionalAccuracy:
                    return _application.DimensionalAccuracy(stlFile, unitsMM, buildEnvelope.width, buildEnvelope.depth, buildEnvelope.height);
                case AutoOrientType.MaximumPartFinish:
                    return _application.BestPartFinish(stlFile, unitsMM);
                case AutoOrientType.MinimumFillTime:
                    return _application.MaximumHorizontalArea(stlFile, unitsMM);
                default:
                    return _application.AutoFitEnvelope(stlFile, unitsMM, buildEnvelope.width, buildEnvelope.depth, buildEnvelope.height);
            }
        }

        public Task<bool> CancelCurrentJob()
        {
            // Copy it here within the lock since we don't want to hold a lock while the cancel is happening internally.
            PeldenorJob task = null;

            lock (_operationLock)
            {
                if (_job != null)
                {
                    task = _job;
                }
            }

            // With no job registered, the caller gets a task that has already completed with
            // false.
            if (task != null)
            { 
                return task.Cancel();
            }
            return Task.FromResult(false);
        }


        /// <summary>
        /// Static, so it uses no instance state. prms.output is whatever recordOutput last set
        /// (null if it was never called), and dx and dy are 0 unless setOffset ran. The native int
        /// result is returned unchanged.
        /// </summary>
        public static int CompareCMBs(string cmbPath1, string cmbPath2, CmbCompareParams prms)
        {
            return PeldenorInterop.compareCmbs(cmbPath1, cmbPath2, prms.output, prms.Tolerance, 
                prms.DiffsFilePath, prms.ZTolerance, prms.ZHeightFilePath, prms.ModelOnly, 
                prms.BeadAreaTolerance, prms.DoAreaDiffs, prms.DoModeDiffs, prms.dx, prms.dy, prms.Footprint);
        }

        public string UpdatePassword()
        {
            // The native call writes into this buffer and is told the same capacity.
            StringBuilder password = new StringBuilder(UpdatePasswordMax);
            PeldenorInterop.updatePassword(password, UpdatePasswordMax);
            return password.ToString();
        }

        /// <summary>
        /// Writes to jsonPath natively and returns the native success flag; there is no lock or
        /// Reset.
        /// </summary>
        public bool GetAllMaterialsJson(string jsonPath)
        {
           return PeldenorInterop.GetAllMaterialsJson(jsonPath);
        }

        /// <summary>
        /// Forwards to the native call like GetAllMaterialsJson and returns its flag.
        /// </summary>
        public bool GetPrinterFamiliesJson(string jsonPath)
        {
            return PeldenorInterop.GetPrinterFamiliesJson(jsonPath);
        }
    }
}
