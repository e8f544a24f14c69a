/*
 * Exposes the service's geometry, printing, colour, material and DAC operations as one class. Most
 * public methods build a SceneBuilder or read static SceneBuilder data, block on the native task,
 * and write results back into the caller's TrayDescription or a result object. Most methods share
 * one error shape: an AggregateException whose inner exception is a TaskCanceledException counts
 * as cancellation and yields a neutral value, while other exceptions go to
 * PJServiceErrorHelper.HandleException and the method falls through to its default. The DAC
 * methods share per-instance session state: OpenSession creates a random positive id, a
 * SceneBuilder and cached bone, depth and image settings, the render and limitation calls require
 * that id, and CloseSession disposes the builder and clears the id. TranslateToOldJson also stores
 * the background layer that HandleLimitations compares against, so a translation must run before a
 * Perlin or Turing limitation check that recurses into it.
 */
using AssemblyMapClient;
using AssemblyMapClient.SvcAssemblyMap;
using Common.Data;
using Common.Data.Enums;
using Common.Data.Helpers.Database;
using Common.Shared;
using Common.Transformations;
using Ionic.Zip;
using MailKit;
using MailKit.Net.Smtp;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nancy;
using OpenTK;
using PJService.Data;
using PJService.Data.Cad2Print;
using PJService.Data.Estimations;
using PJService.Data.Materials;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using PJService.Data.Printers;
using PJService.Utils;
using SceneCLR;
using StlUtilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using System.Threading;
using System.Threading.Tasks;

namespace PJService.Logic.Wrapper
{
    /// <summary>
    /// Instances hold the DAC session fields and the operation tracker, while the readiness flag,
    /// the compatible version string and the database folder are static; a DAC session therefore
    /// lasts only as long as the same wrapper instance keeps receiving the calls.
    /// </summary>
    public sealed class PolyJetServiceWrapper
    {
        /// <summary>
        /// Folder of the client database, combined from the StudioDataFolder application setting
        /// and a fixed subfolder when the type is first used; CalibrateTavor appends the helper's
        /// default database name to it. Path.Combine rejects a null argument, so the setting has to
        /// exist or type initialization fails.
        /// </summary>
        static readonly string DefaultDBFullPath = Path.Combine(ConfigurationManager.AppSettings["StudioDataFolder"], "ClientDB");
        /// <summary>
        /// Reads strings from the PJResource resources embedded in this assembly;
        /// SendEmailWithAttachments takes the SMTP host, sender account and password from it
        /// through the three names below, so those fields hold resource keys rather than the values
        /// themselves.
        /// </summary>
        private readonly ResourceManager resourceManager = new ResourceManager("PJService.Logic.PJResource", System.Reflection.Assembly.GetExecutingAssembly());
        private readonly string GMAIL_USER = "GmailUser";
        private readonly string GMAIL_PASSWORD = "GmailPassword";
        private readonly string GMAIL_SMTP = "GmailSMTP";
        /// <summary>
        /// Returned by GetApiServiceVersion and used for ServerCompatibleVersion whenever the
        /// matching application setting is missing or empty.
        /// </summary>
        private const string DefaultVersionString = "0.0.0";
        /// <summary>
        /// Application setting key read by OpenInAssemblyMap; it picks which DummyServer
        /// constructor is used and counts as true when the key is absent.
        /// </summary>
        private const string OpenAssemblyMapServerIfButtonEnabled = "OpenAssemblyMapServerIfButtonEnabled";
        /// <summary>
        /// Custom-values table name that NeedToConnectWithAMModifiedCutSettingsTable looks for; a
        /// non-empty table with this name makes GetMaterialsInfo take print modes from a merged
        /// printer database.
        /// </summary>
        private const string MachinePrintModesTable = "tblLovMachinePrintModes";
        /// <summary>
        /// Application setting key checked by OpenSession; a value parsing as true forces DAC image
        /// saving on, while false or an unparsable value leaves the tray's own preference in place.
        /// </summary>
        private const string SaveDacImageConfig = "SaveDacImageConfig";

        /// <summary>
        /// Builds a MIME message from the request, attaches each listed file, and sends it through
        /// an authenticated SMTP connection whose host and credentials come from the resources. Any
        /// exception along the way, such as an unreadable attachment, a null attachment list or a
        /// rejected login, is logged and turned into false; true means Send and Disconnect both
        /// returned.
        /// </summary>
        public bool SendEmailWithAttachments(SendEmailRequest sendEmailParameters)
        {
            Common.LoggerWrapper.Logger.Instance.Info("SendEmailWithAttachments called");
            try
            {
                // The subject carries the requester's contact address so a reply target is visible
                // even though the From address is the service account.
                var message = new MimeMessage
                {
                    Subject = $"\U0001F9B4 {sendEmailParameters.EmailSubject}, Contact: {sendEmailParameters.UserContactEmail}"
                };
                // Only the display name comes from the user; the mailbox address is the configured
                // sender account, the same account the client authenticates as below.
                message.From.Add(new MailboxAddress($"\U0001F4E7 Email from: {sendEmailParameters.UserFullName}", resourceManager.GetString(GMAIL_USER)));
                message.To.Add(new MailboxAddress("TELNEDEX Email", sendEmailParameters.SendToEmail));

                // The contact address is repeated in the body after the user's text; a null body
                // interpolates as an empty string.
                BodyBuilder bodyBuilder = new BodyBuilder
                {
                    TextBody = $"{sendEmailParameters.EmailBody}.\n\nContact: {sendEmailParameters.UserContactEmail}"
                };

                // BodyBuilder.Attachments.Add(string) opens the file at that path, so every entry
                // must be a readable local path; a missing file throws and the whole send ends
                // with false before anything is sent.
                foreach (string attachmentPath in sendEmailParameters.EmailAttachmentsUrls)
                {
                    bodyBuilder.Attachments.Add(attachmentPath);
                }

                message.Body = bodyBuilder.ToMessageBody();

                using (var client = new SmtpClient())
                {
                    // Port 587 with useSsl false makes MailKit connect in plain text and upgrade
                    // with STARTTLS when the server offers it.
                    client.Connect(resourceManager.GetString(GMAIL_SMTP), 587, false);
                    client.Authenticate(resourceManager.GetString(GMAIL_USER), resourceManager.GetString(GMAIL_PASSWORD));
                    client.Send(message);
                    // Disconnect(true) sends QUIT before closing; the using block still disposes
                    // the client if Send throws first.
                    client.Disconnect(true);
                }

                Common.LoggerWrapper.Logger.Instance.Info("SendEmailWithAttachments finished");
                return true;
            }
            catch (Exception ex)
            {
                Common.LoggerWrapper.Logger.Instance.Error("SendEmailWithAttachments failed to send the email", ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the native calibration against the default client database: the database path is
        /// DefaultDBFullPath plus the helper's default database name, passed through ResolvePath,
        /// and the remaining arguments are forwarded unchanged. The native integer result is cast
        /// straight to StatusEnum; an exception is handed to PJServiceErrorHelper and, if that
        /// returns, reported as Failure.
        /// </summary>
        public CalibrationToolsCLR.StatusEnum CalibrateTavor(ushort numOfSupportChannels, string scannerModel, string gridFilePath,
            string patternPath, string outputDir, string[] materialChannels, bool useML = false)
        {
            try
            {
                DatabasesPathHelper helper = new DatabasesPathHelper();
                return (CalibrationToolsCLR.StatusEnum)CalibrationToolsCLR.CalibrationTool.CalibrateTavor(Path.Combine(DefaultDBFullPath, helper.DefaultDatabaseName).ResolvePath(),
                    materialChannels,
                    numOfSupportChannels,
                    scannerModel, gridFilePath, patternPath, outputDir, useML);
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "CalibrateTavor");
                return CalibrationToolsCLR.StatusEnum.Failure;
            }
        }

		/// <summary>
		/// Copies a calibration pattern image into the configured pattern folder under a name that
		/// records when and how the calibration ended. It returns false without copying when the
		/// source name is empty, the source file is missing or the destination folder does not
		/// exist, and also when the copy itself throws; true comes only after the asynchronous copy
		/// completes.
		/// </summary>
		public async Task<bool> StoreTavorCalibration(CalibrateGeoStoreRequest calibrationParams)
        {

            var fileName = Path.GetFileName(calibrationParams.PatternImagePath);
            string fileExtension = Path.GetExtension(calibrationParams.PatternImagePath);
            // The TavorCalibrationPatternFolder setting wins; the built-in folder is used only
            // when the setting is absent, and either value goes through ResolvePath before the
            // existence check below.
            var destinationFolder = (ConfigurationManager.AppSettings["TavorCalibrationPatternFolder"] ?? "\\\\fileserver.example\\r&d\\MIVOVEXMachineLearning").ResolvePath();
            // Checked on the file name rather than the path, so a path ending in a separator,
            // which yields an empty name, is rejected before File.Exists is tried.
            if (string.IsNullOrEmpty(fileName))
            {
                Common.LoggerWrapper.Logger.Instance.Warn("Error copying calibration pattern: file name is empty or null");
                return false;
            }
            if (!File.Exists(calibrationParams.PatternImagePath))
            {
                Common.LoggerWrapper.Logger.Instance.Warn("Error copying calibration pattern: file does not exist");
                return false;
            }
            if (!Directory.Exists(destinationFolder))
            {
                Common.LoggerWrapper.Logger.Instance.Warn("Error copying calibration pattern: destination folder does not exist");
                return false;
            }

            

            // Example: a source named grid.png with calibrationStatus 0 becomes
            // grid_<yyyyMMddHHmmss>_success_0.png, and status 3 becomes grid_<stamp>_failed_3.png;
            // any non-zero status counts as failed and the raw code is kept in the name.
            fileName = Path.GetFileNameWithoutExtension(fileName);
            fileName += "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            string status = calibrationParams.calibrationStatus == 0 ? "success" : "failed";
            fileName = $"{fileName}_{status}_{calibrationParams.calibrationStatus}{fileExtension}";
            var destinationFile = destinationFolder + "\\" + fileName;
            try
            {
                // Both streams are opened for asynchronous I/O with 4 KB buffers. FileMode.Create
                // replaces an existing file of the same name, which happens only when the same
                // source and status are stored twice within one second.
                using (var sourceStream = new FileStream(calibrationParams.PatternImagePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
                {
                    using (var destinationStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                    {
                        await sourceStream.CopyToAsync(destinationStream);
                        Common.LoggerWrapper.Logger.Instance.Info($"{fileName} (calibration file) copied successfully to {destinationFile}!");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Warn($"Error copying calibration pattern: {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Returns a new enum-description object on every call; nothing is cached.
        /// </summary>
        public PrinterCalibrationEnums GetPrinterCalibrationEnums()
        {

            return new PrinterCalibrationEnums();
        }


		/// <summary>
		/// Readiness string read under initLock. The static constructor stores SVC_READY before it
		/// finishes, and a static constructor completes before this getter can run, so callers that
		/// reach it get "OK".
		/// </summary>
		internal static string IsReady
        {
            get
            {
                lock (initLock)
                {
                    return initResult;
                }
            }
        }

        public string RequestRecordDir { get; set; }

        /// <summary>
        /// Readiness values; the uninitialised one is held only while the static constructor runs,
        /// after which SVC_READY is stored.
        /// </summary>
        const string SVC_UNINITD = "";
        const string SVC_READY = "OK";
        const string SVC_MAINTENANCE = "WAIT";
        /// <summary>
        /// Version reported by GetJobManagerCompatibleApiVersion: the ServerServiceVersion setting
        /// when non-empty, otherwise DefaultVersionString; fixed for the life of the process once
        /// the static constructor has run.
        /// </summary>
        static readonly string ServerCompatibleVersion;
        static readonly object initLock;
        static string initResult;
        /// <summary>
        /// Each instance gets its own OperationTracker bound to the shared notification manager,
        /// and CancelOperation goes through this instance's tracker.
        /// </summary>
        public PolyJetServiceWrapper(Nancy.TinyIoc.TinyIoCContainer container = null)
        {
            heavyOpsModerator = new OperationTracker<Response>(NotificationService.NotificationManager.Instance);
        }

        /// <summary>
        /// Runs once per process before any member is used. It fixes the compatible version, then
        /// starts a background task that reads SceneBuilder.Genders, so whatever work that property
        /// does on first access starts without holding up the constructor; the task is neither
        /// awaited nor are its exceptions observed. Readiness is set to OK right after starting it,
        /// whether or not the genders have been loaded.
        /// </summary>
        static PolyJetServiceWrapper()
        {
            ServerCompatibleVersion = DefaultVersionString;
            initLock = new object();
            initResult = SVC_UNINITD;

            var FirstVersion = ConfigurationManager.AppSettings["ServerServiceVersion"];
            if (!string.IsNullOrEmpty(FirstVersion))
            {
                ServerCompatibleVersion = FirstVersion;
            }
            Task.Factory.StartNew(() => SceneBuilder.Genders);
            lock (initLock)
            {
                initResult = SVC_READY;
            }
        }

        /// <summary>
        /// Instance entry point for the static readiness flag.
        /// </summary>
        public string GetIsReady()
        {
            return IsReady;
        }

        /// <summary>
        /// Read from configuration on every call rather than cached; EstimateAndExport and
        /// OpenInAssemblyMap pass this value to PackAsync.
        /// </summary>
        public string GetApiServiceVersion()
        {
            var Version = ConfigurationManager.AppSettings["ApiServiceVersion"];
            if (!string.IsNullOrEmpty(Version))
            {
                return Version;
            }
            return DefaultVersionString;
        }

        public static string GetJobManagerCompatibleApiVersion()
        {
            return ServerCompatibleVersion;
        }
        /// <summary>
        /// Returns the full gender list from SceneBuilder, or null when reading it throws; the
        /// exception is logged as fatal instead of being raised, so callers must handle a null
        /// list.
        /// </summary>
        public IList<Gender> GetSupportedPrinters(int technologyId = (int)PrintingTechnology.PolyJet)
        {
            IList<Gender> printers = null;
            try
            {
                printers = SceneBuilder.Genders;
            }
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Fatal($"Failed to initialize SceneBuilder: {e}");
            }
            return printers;
        }

        /// <summary>
        /// Same pattern as GetSupportedPrinters: null instead of an exception when
        /// SceneBuilder.Enums cannot be read.
        /// </summary>
        public PolyJetServiceEnums GetOSEnums()
        {
            PolyJetServiceEnums enums = null;
            try
            {
                enums = SceneBuilder.Enums;
            }
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Fatal($"Failed to initialize SceneBuilder: {e}");
            }
            return enums;
        }

        /// <summary>
        /// Unlike the two getters above, any exception from SceneBuilder.ComputerSpec propagates to
        /// the caller.
        /// </summary>
        public ComputerSpec GetComputerSpec()
        {
            return SceneBuilder.ComputerSpec;
        }

        /// <summary>
        /// Forwards the id to heavyOpsModerator and returns its answer; the log stamps bracket the
        /// call for timing.
        /// </summary>
        public bool CancelOperation(string operationId)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var ret = heavyOpsModerator.Cancel(operationId);
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return ret;
        }

        /// <summary>
        /// Applies the pending transformation of assembly tray items to the STL files of their children
        /// </summary>
        public TrayDescription TransformSTLs(TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                // Only assembly items flagged NeedsTransformation are touched; for each, every
                // child's mesh is transformed by its own matrix and the child's ModelUrl is
                // replaced with the path of the transformed file. Assemblies run one after
                // another, children in parallel. If a child fails, Parallel.ForEach throws an
                // AggregateException after the running children finish, the general catch reports
                // it, and the tray comes back with the finished children already pointing at new
                // files.
                trayDescription.TrayItems.Where(x => x.Type == eTrayItemType.eAssembly && x.NeedsTransformation).ForEach(assembly =>
                {
                    Parallel.ForEach(assembly.Children, child =>
                    {
                        var result = Operations.TransformSTL(child.ModelUrl, new Transform(child.Matrix));
                        child.ModelUrl = result.FilePath;
                    });
                });
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "TransformSTLs");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return trayDescription;
        }
        /// <summary>
        /// Tracker for long-running operations, created in the constructor and used by
        /// CancelOperation.
        /// </summary>
        public OperationTracker<Response> heavyOpsModerator { get; private set; }

        /// <summary>
        /// Builder owned by the open DAC session: OpenSession creates it, every render and
        /// limitation call uses it, and CloseSession disposes it and sets it to null, so the
        /// session fields assume one session at a time per wrapper instance.
        /// </summary>
        SceneBuilder DacSceneBuilder { get; set; }
        /// <summary>
        /// Background layer left by the last TranslateToOldJson call; the Perlin and Turing
        /// derivations compare layer names against it and, for other layers, recurse to fold the
        /// background's distribution in.
        /// </summary>
        Translation.GcLayerFormat GcBackgroundDacLayer { get; set; }
        /// <summary>
        /// Bone data from the first tray item at OpenSession; its Length scales the translation in
        /// RenderDACSlice and is the fallback in SaveDacJson.
        /// </summary>
        LongBoneData LongBoneData { get; set; }
        /// <summary>
        /// Zero means no session; OpenSession sets a random value from 1 to int.MaxValue − 1, and
        /// each DAC call compares the request's id against it.
        /// </summary>
        int CurrentSessionId { get; set; }
        /// <summary>
        /// Whether rendered slices are also written as a PNG in the temp folder.
        /// </summary>
        bool SaveDacImage { get; set; }
        /// <summary>
        /// Depth from the opening request; CloseSession resets it to 0 rather than null, so after a
        /// close it still has a value and SaveDacJson's missing-depth check does not fire.
        /// </summary>
        float? ModelDepth { get; set; }
        bool UseDacCPUSlicing { get; set; }

        /// <summary>
        /// Repairs the tray meshes through the Katana builder; non-Katana trays return false at
        /// once. The tray is loaded into a SceneBuilder, MeshFixAsync is waited on synchronously,
        /// and its boolean becomes the result; cancellation returns true, while other failures are
        /// passed to PJServiceErrorHelper and leave the result false.
        /// </summary>
        public bool MeshFix(TaskHelper taskHelper, ITrayRepairData inputParams)
        {
            var result = false;
            if(inputParams.trayDescription.UserPreferences.slicerID != eSlicerType.Katana)
            {
                Common.LoggerWrapper.Logger.Instance.Info("MeshFix not supported for old slicer");
                return false;
            }
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                taskHelper.NumProgressSteps = 2;
                var taskStopWatch = new Stopwatch();
                taskStopWatch.Start();

                // Cleared before the SceneBuilder is built, because the builder is constructed
                // from this same tray description.
                inputParams.trayDescription.ShouldInvertY = false;

                using (var sceneBuilder = new SceneBuilder(inputParams.trayDescription, taskHelper, true))
                {
                    taskStopWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for preparation operation is: " + (taskStopWatch.ElapsedMilliseconds / 1000) + " seconds");

                    var meshFixStopWatch = new Stopwatch();
                    meshFixStopWatch.Start();
                    // Blocking on Result wraps any fault of the task in an AggregateException,
                    // which is why the first catch inspects its inner exception for cancellation.
                    result = sceneBuilder.MeshFixAsync(taskHelper, inputParams).Result;
                    meshFixStopWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for meshFix operation is: " + (meshFixStopWatch.ElapsedMilliseconds / 1000) + " seconds");

                }
            }
            catch (AggregateException ae)
            {
                // Only the first inner exception is examined; a cancellation reported this way
                // counts as a finished operation and returns true.
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("MeshFix was canceled: " + ae);
                    return true;
                }
                PJServiceErrorHelper.HandleException(ae, "MeshFix");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "MeshFix");
            }
            return result;
        }
        
        /// <summary>
        /// Same flow as MeshFix: Katana only, build the SceneBuilder from the request's tray, run
        /// LabelStitchingAsync synchronously, return true on cancellation and false when any other
        /// error is handled.
        /// </summary>
        public bool LabelStitching(TaskHelper taskHelper, LabelStitchingData inputParams)
        {
            var result = false;
            if (inputParams.TrayDescription.UserPreferences.slicerID != eSlicerType.Katana)
            {
                Common.LoggerWrapper.Logger.Instance.Info("LabelStitching not supported for old slicer");
                return false;
            }
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                taskHelper.NumProgressSteps = 2;
                var taskStopWatch = new Stopwatch();
                var LabelStitchingStopWatch = new Stopwatch();
                taskStopWatch.Start();
                using (var sceneBuilder = new SceneBuilder(inputParams.TrayDescription, taskHelper, true))
                {
                    taskStopWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for preparation operation is: " + (taskStopWatch.ElapsedMilliseconds / 1000) + " seconds");

                    LabelStitchingStopWatch.Start();
                    result = sceneBuilder.LabelStitchingAsync(taskHelper, inputParams).Result;
                    LabelStitchingStopWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for LabelStitching operation is: " + (LabelStitchingStopWatch.ElapsedMilliseconds / 1000) + " seconds");

                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("LabelStitching was canceled: " + ae);
                    return true;
                }
                PJServiceErrorHelper.HandleException(ae, "LabelStitching");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "LabelStitching");
            }
            return result;
        }

        /// <summary>
        /// Runs the 3D fashion registration on a parameterless SceneBuilder, so no tray is loaded.
        /// All three input files must exist, otherwise the method logs and returns false before any
        /// native work; cancellation returns true and other handled errors leave false.
        /// </summary>
        public bool ThreeDFashion(ThreeDFashionData inputParams)
        {
            var result = false;
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                var fabricPath = inputParams.InputFabricImageName;
                var objzfPath = inputParams.InputObjzfName;
                var regImagePath = inputParams.InputRegImageName;

                if (!File.Exists(fabricPath) || !File.Exists(objzfPath) || !File.Exists(regImagePath))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Required input files for 3D Fashion Registration app are missing.");
                    return false;
                }

                var stopwatch = new Stopwatch();

                stopwatch.Start();
                using (var sceneBuilder = new SceneBuilder())
                {
                    result = sceneBuilder.ThreeDFashionAsync(inputParams).Result;
                }
                stopwatch.Stop();

                // The measured time spans builder creation, the whole registration and the
                // builder's disposal.
                Common.LoggerWrapper.Logger.Instance.Info("Time for preparation operation is: " + (stopwatch.ElapsedMilliseconds / 1000) + " seconds");
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("ThreeDFashion Registration was canceled: " + ae);
                    return true;
                }
                PJServiceErrorHelper.HandleException(ae, "ThreeDFashion");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "ThreeDFashion");
            }
            return result;
        }

        /// <summary>
        /// Validates placement and writes the outcome into the given tray: ValidateTray marks
        /// failing items invalid and stores the dead-zone span. The Katana builder is used only
        /// when the slicer is Katana and UseKatanaValidatePlacement is set. The same tray object is
        /// returned on every path, whether validation succeeded, was cancelled or failed with an
        /// error the helper handled.
        /// </summary>
        public TrayDescription Validate(TaskHelper taskHelper, TrayDescription trayDescription)
        {
            var slicer = trayDescription.UserPreferences.slicerID;
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                bool useKatana = false;

                // Example: slicer Katana with UseKatanaValidatePlacement false still validates
                // with the old implementation.
                useKatana = slicer == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaValidatePlacement;

                var validationToUse = useKatana ? "Katana" : "old implementation";
                Common.LoggerWrapper.Logger.Instance.Info("Validation in use: " + validationToUse);

                taskHelper.NumProgressSteps = 2;
                Stopwatch taskWatch = new Stopwatch();
                taskWatch.Start();
                using (var sceneBuilder = new SceneBuilder(trayDescription, taskHelper, useKatana))
                {
                    taskWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for preparation operation is: " + (taskWatch.ElapsedMilliseconds / 1000) + " seconds");

                    Stopwatch validateWatch = new Stopwatch();
                    validateWatch.Start();
                    ValidateTray(trayDescription, sceneBuilder, taskHelper);
                    validateWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for validate operation is: " + (validateWatch.ElapsedMilliseconds / 1000) + " seconds");
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Validation was canceled: " + ae);
                    return trayDescription;
                }
                PJServiceErrorHelper.HandleException(ae, "Validate");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "Validate");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return trayDescription;
        }

        /// <summary>
        /// Runs validation, packing or both, chosen by substrings of packStrategy, and returns the
        /// same tray with its invalid marks, estimate and packed file path updated.
        /// </summary>
        public TrayDescription Pack(TaskHelper taskHelper, string packStrategy, TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var slicer = trayDescription.UserPreferences.slicerID;
            // Case-insensitive substring tests: "Validate" only validates, "Pack" only packs, and
            // "ValidateAndPack" does both. A null strategy throws here, before the try, so it is
            // not routed to the error helper.
            bool shouldValidate = packStrategy.ToLower().Contains("validate");
            bool shouldPack = packStrategy.ToLower().Contains("pack");
            // Two progress steps as a base plus two when packing: "Validate" gives 2,
            // "ValidateAndPack" gives 4.
            taskHelper.NumProgressSteps = 2 + (shouldPack ? 2 : 0);

            try
            {
                bool useKatanaValidation = false;
                bool useKatanaEstimation = false;

                useKatanaValidation = slicer == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaValidatePlacement;
                useKatanaEstimation = slicer == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaEstimation;

                // The scope disposes every builder added to it when the block ends, including the
                // optional second builder made for estimation.
                using (var scope = new DisposableScope())
                {
                    var sceneBuilder = new SceneBuilder(trayDescription, taskHelper, useKatanaValidation);
                    scope.Add(sceneBuilder);

                    if (shouldValidate)
                    {
                        ValidateTray(trayDescription, sceneBuilder, taskHelper);
                    }

                    // Invalid may already be set on the input tray or by the validation above;
                    // either way no estimate or pack file is produced.
                    if (shouldPack && !trayDescription.Invalid)
                    {
                        var sceneBuilderForEstimation = sceneBuilder;
                        // A second builder is needed only when the estimation and validation flags
                        // differ, e.g. Katana validation with non-Katana estimation; when they
                        // match, the validation builder is reused.
                        if (useKatanaEstimation ^ useKatanaValidation)
                        {
                            sceneBuilderForEstimation = new SceneBuilder(trayDescription, taskHelper, useKatanaEstimation);
                            scope.Add(sceneBuilderForEstimation);
                        }
                        EstimateAndExport(trayDescription, sceneBuilderForEstimation, taskHelper);
                    }
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Pack was canceled: " + ae);
                    return trayDescription;
                }
                PJServiceErrorHelper.HandleException(ae, "Pack");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "Pack");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return trayDescription;
        }

        /// <summary>
        /// Adds a JSON entry to an existing objzf archive, which is read as a zip, and saves the
        /// archive in place. A missing archive raises an exception that goes to the error helper
        /// like any other failure here.
        /// </summary>
        public bool AddJsonToObjzf(AddJsonToObjzfRequest parameters)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                if (!File.Exists(parameters.ObjzfPath))
                {
                    throw new Exception("Target objzf file is missing. " + parameters.ObjzfPath);
                }

                using (var objzfZip = ZipFile.Read(parameters.ObjzfPath))
                {
                    // DotNetZip's AddEntry rejects a name that already exists in the archive, so
                    // adding the same target file twice throws instead of replacing the entry.
                    objzfZip.AddEntry(parameters.TargetFileName, parameters.JsonContent);
                    objzfZip.Save();
                }
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "AddJsonToObjzf");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return true;
        }

        /// <summary>
        /// Validates the tray first and estimates only if validation did not fail. On failure each
        /// failing item is marked invalid and the returned EstimateResult carries null estimations;
        /// on success the estimations come from EstimateAsync for the tray's gender. The dead-zone
        /// span is stored in both cases. Cancellation returns a result with an empty list, and a
        /// handled error returns null.
        /// </summary>
        public EstimateResult Estimate(TaskHelper taskHelper, TrayDescription trayDescription)
        {
            IEnumerable<PrintModeEstimations> result = null;
            var slicer = trayDescription.UserPreferences.slicerID;
            // Looked up before the try; a gender name that matches nothing gives null, which is
            // still passed to EstimateAsync and to the result.
            Gender gender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == trayDescription.PrinterDescription.GenderName);
            EstimateResult estimation = null;

            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                bool useKatanaValidation = false;
                bool useKatanaEstimation = false;

                useKatanaValidation = slicer == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaValidatePlacement;
                useKatanaEstimation = slicer == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaEstimation;

                taskHelper.NumProgressSteps = 3;
                using (var scope = new DisposableScope())
                {
                    var sceneBuilderForValidation = new SceneBuilder(trayDescription, taskHelper, useKatanaValidation);
                    scope.Add(sceneBuilderForValidation);

                    var validationResult = sceneBuilderForValidation.ValidateTrayAsync(taskHelper);
                    // Reading Result blocks until validation ends; a faulted or cancelled
                    // validation surfaces here as an AggregateException.
                    if (validationResult.Result.Item1 == eErrorCode.Failure)
                    {
                        foreach (var validationPair in validationResult.Result.Item2.ToList())
                        {
                            // Unlike ValidateTray, codes are used as they are, so a combined flag
                            // value is stored by its enum string rather than split into separate
                            // reasons.
                            trayDescription.SetInvalid(validationPair.Key, validationPair.Value.ToString());
                        }
                    }
                    else
                    {
                        var sceneBuilder = sceneBuilderForValidation;
                        // Same rule as in Pack: a separate builder only when the two Katana flags
                        // differ.
                        if (useKatanaEstimation ^ useKatanaValidation)
                        {
                            sceneBuilder = new SceneBuilder(trayDescription, taskHelper, useKatanaEstimation);
                            scope.Add(sceneBuilder);
                        }
                        result = sceneBuilder.EstimateAsync(gender, taskHelper).Result;
                    }
                    trayDescription.DeadZoneSpan = validationResult?.Result?.Item3;
                }
                estimation = new EstimateResult(result, trayDescription, gender);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Estimate was canceled: " + ae);
                    result = new List<PrintModeEstimations>();
                    return new EstimateResult(result, trayDescription, gender);
                }
                PJServiceErrorHelper.HandleException(ae, "Estimate");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "Estimate");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return estimation;
        }

        /// <summary>
        /// Runs automatic placement for the tray. When the tray is already invalid because an item
        /// lacks tooth space, it returns a result with no items and the third argument true instead
        /// of placing; cancellation returns an empty item list, and a handled error returns null.
        /// </summary>
        public AutomaticPlacementResult AutomaticPlacement(TaskHelper taskHelper, TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            AutomaticPlacementResult result = null;
            taskHelper.NumProgressSteps = 3;
            var slicerID = trayDescription.UserPreferences.slicerID;
            try
            {
                bool useKatana = false;

                useKatana = slicerID == eSlicerType.Katana && trayDescription.UserPreferences.UseKatanaValidatePlacement;
                using (var sceneBuilder = new SceneBuilder(trayDescription, taskHelper, useKatana))
                {
                    if (trayDescription.Invalid)
                    {
                        // This check runs after the SceneBuilder is built from the tray, so it
                        // sees the invalid marks present at that point.
                        if (trayDescription.TrayItems.Any(trayItem => trayItem.InvalidReasons.Contains(eValidationErrorCode.InsufficientSpaceTooth.ToString())))
                        {
                            return new AutomaticPlacementResult(trayDescription.TrayId, null, true);
                        }
                    }
                    result = sceneBuilder.AutomaticPlacementAsync(taskHelper).Result;
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Automatic Placement was canceled: " + ae);
                    return new AutomaticPlacementResult(trayDescription.TrayId, new List<TrayItem>());
                }
                PJServiceErrorHelper.HandleException(ae, "AutomaticPlacement");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "AutomaticPlacement");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Imports a tray file into a unique temp folder through a non-Katana SceneBuilder and
        /// checks that it belongs to the requested printer gender. On success the result's resin
        /// and support lists are replaced by the gender's materials whose names appear in the
        /// import. An unknown gender or a machine-type mismatch throws into the general catch; a
        /// cancellation request yields an empty result.
        /// </summary>
        public TrayNodeResult Import(TaskHelper taskHelper, string currentPrinterGenderName, TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            TrayNodeResult trayData = null;

            // A fresh GUID folder per call keeps concurrent imports from sharing extracted files.
            var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var filePath = trayDescription.ImportFilePath;
            int currentMachineType;
            Task<TrayNodeResult> importTask = null;
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Trying to find gender {0}", currentPrinterGenderName);
                Gender currentGender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == currentPrinterGenderName);
                if (currentGender == null)
                {
                    throw new Exception("Cant find gender: " + currentPrinterGenderName);
                }
                currentMachineType = currentGender.PrinterTypeId;
                Common.LoggerWrapper.Logger.Instance.Info("Found gender with display name {0} with machineType {1}", currentGender.PrinterDisplayName, currentMachineType.ToString());
                using (var sceneBuilder = new SceneBuilder(trayDescription, taskHelper, false))
                {
                    importTask = sceneBuilder.ImportAsync(filePath, tempPath, taskHelper);
                    // Checked once ImportAsync has returned its task; if cancellation was
                    // requested, the OperationCanceledException skips the result checks and the
                    // catch below returns an empty TrayNodeResult.
                    taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                    Common.LoggerWrapper.Logger.Instance.Info("Going to check if the returned data is valid");
                    // Reading Result waits for the import; a faulted import throws an
                    // AggregateException here.
                    if (importTask != null && importTask.Result != null)
                    {
                        //Checks if the tray belongs to the current gender - if not return wrong gender to display the correct gender.
                        if(importTask.Result.MachineTypeId != currentMachineType)
                        {
                            // The doubled braces are escapes, so a tray for machine type 7
                            // produces the message "WRONG_GENDER: {*7*}", carrying the tray's own
                            // machine type.
                            throw new Exception($"WRONG_GENDER: {{*{importTask.Result.MachineTypeId}*}}");
                        }

                        Common.LoggerWrapper.Logger.Instance.Info("Data looks OK, checking resins and supports");
                        trayData = importTask.Result;
                        
                        Common.LoggerWrapper.Logger.Instance.Info("Number of total resins: {0} and support: {1}", currentGender.Resins.Count().ToString(), currentGender.Supports.Count().ToString());
                        // Where is lazy: the filters run when enumerated, first by the Count calls
                        // in the log below and again by whatever consumes the result.
                        trayData.Resins = currentGender.Resins.Values.Where(x => trayData.ResinNames.Contains(x.Name));
                        trayData.SupportResins = currentGender.Supports.Values.Where(x => trayData.SupportNames.Contains(x.Name));
                        Common.LoggerWrapper.Logger.Instance.Info("After filtering: Number of total resins: {0} and support: {1}", trayData.Resins.Count().ToString(), trayData.SupportResins.Count().ToString());
                    }
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Automatic Placement was canceled: " + ae);
                    return new TrayNodeResult();
                }
                // Missing-file report: with 3 missing files, the first being a.stl, the message is
                // "Missing files|3|a.stl", thrown as a 404 web fault rather than handed to the
                // error helper.
                if (importTask != null && importTask.Status == TaskStatus.RanToCompletion && importTask.Result?.MissingFiles?.Count() > 0)
                {
                    Common.LoggerWrapper.Logger.Instance.Fatal("Server exception: missing files", ae);
                    string ErrorMsg = "Missing files|" + importTask.Result.MissingFiles.Count() + "|" + importTask.Result.MissingFiles.ElementAt(0);
                    JsonError error = JsonError.Create(System.Net.HttpStatusCode.NotFound, ErrorMsg);
                    throw CreateWebFault(error);
                }
                PJServiceErrorHelper.HandleException(ae, "Import");

            }
            catch (OperationCanceledException ex)
            {
                // Raised by ThrowIfCancellationRequested above; an empty result is returned after
                // the end stamp.
                Common.LoggerWrapper.Logger.Instance.Info("Tray Import was canceled: " + ex);
                trayData = new TrayNodeResult();

            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "Import");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return trayData;
        }

        /// <summary>
        /// Kept out of Import: Mono has no WebFaultException, and a method naming it can't be compiled there.
        /// </summary>
        private static Exception CreateWebFault(JsonError error)
        {
            // The HTTP status comes from the error itself, NotFound for the missing-files case in
            // Import.
            return new WebFaultException<JsonError>(error, error.Error.Code);
        }

        /// <summary>
        /// Converts an HTML colour string into the printed colour through the tray's colour
        /// transformation. At least one of the tray and colour-picker transformation ids must be
        /// set and the colour must not be blank; a failure returns a default RGBAColor after the
        /// error helper runs.
        /// </summary>
        public RGBAColor ActualColor(TrayDescription trayDescription, string color)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new RGBAColor();
            try
            {
                // The assertion is called only when both ids are empty, so in that case it is
                // meant to fail; if either id is set the step is skipped.
                if (string.IsNullOrEmpty(trayDescription.TrayTransformationId) && string.IsNullOrEmpty(trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId))
                {
                    PJServiceErrorHelper.AssertIsNotNullOrWhiteSpace(() => trayDescription.TrayTransformationId,
                        () => trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId);
                }
                PJServiceErrorHelper.AssertIsNotNullOrWhiteSpace(() => color);

                // ColorTranslator.FromHtml accepts "#RRGGBB" and known colour names; "#FF8000"
                // gives R 255, G 128, B 0 and alpha 255.
                var clr = ColorTranslator.FromHtml(color);
                var rgbaColor = RGBAColor.Create(clr.R, clr.G, clr.B, clr.A);
                // A gender name that matches nothing yields null, and the PrinterTypeId access
                // then throws into the catch.
                var printerGender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == trayDescription.PrinterDescription.GenderName);
                result = TransformationManagerWrapper.GetRGBAtoRGBAProfiledColor(trayDescription.TrayTransformationId, trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId, printerGender.PrinterTypeId, rgbaColor);
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "ActualColor");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Builds an n×n×n grid of RGB samples, runs the whole buffer through the colour
        /// transformation in one native call and returns the transformed bytes as a lookup table.
        /// The size string is parsed before the try, so a non-numeric size throws to the caller,
        /// and the table is created at that size even if the transformation later fails.
        /// </summary>
        public RGBLookupTable ActualColorLookupTable(TrayDescription trayDescription, string sizeString)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var lookupSize = int.Parse(sizeString);
            RGBLookupTable result = new RGBLookupTable(lookupSize);
            String transformationId = trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId;
            try
            {
                if (string.IsNullOrEmpty(trayDescription.TrayTransformationId) && string.IsNullOrEmpty(transformationId))
                {
                    PJServiceErrorHelper.AssertIsNotNullOrWhiteSpace(() => trayDescription.TrayTransformationId,
                        () => transformationId);
                }
                // Three bytes per sample: size 17 gives 4913 samples and 14739 bytes.
                byte[] bytes = new byte[lookupSize * lookupSize * lookupSize * 3];
                // Spacing between sample levels so the last index reaches 255: size 17 gives
                // 255/16 = 15.9375, and index 16 gives 255 after conversion to byte.
                double stepSize = 255.0 / (lookupSize - 1);
                for (int r = 0; r < lookupSize; r++)
                {
                    byte R = (byte)(r * stepSize);
                    for (int b = 0; b < lookupSize; b++)
                    {
                        byte G = (byte)(b * stepSize);
                        for (int g = 0; g < lookupSize; g++)
                        {
                            byte B = (byte)(g * stepSize);
                            // Sample index r + g·n + b·n², with r from the outer loop, b from the
                            // middle loop and g from the inner loop, so r changes fastest in
                            // memory; red is taken from r, green from b and blue from g. With n =
                            // 2 and step 255, r = 1, b = 0, g = 1 lands at offset (1 + 0 + 2)·3 =
                            // 9 and writes 255, 0, 255.
                            int offset = (r + (b * lookupSize * lookupSize) + g * lookupSize) * 3;
                            bytes[offset] = R;
                            bytes[offset + 1] = G;
                            bytes[offset + 2] = B;
                        }
                    }
                }

                // The native call transforms the buffer in place for n³ samples, using the input
                // colour profile file as well as the two transformation ids; setBytes then hands
                // the buffer to the table.
                TransformationManagerWrapper.GetRGBAtoRGBAProfiledColor(trayDescription.TrayTransformationId, transformationId, trayDescription.LoadedMaterials.InputColorProfileFileName, lookupSize * lookupSize * lookupSize, bytes);
                result.setBytes(bytes);
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "ActualColorLookupTable");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Converts an HTML colour into CMYK values for the tray's materials. The number of tray
        /// materials, the blue-noise dithering preference and the input colour profile are passed
        /// with the colour; unlike ActualColor, no transformation id is asserted here. A failure
        /// returns a result whose CMYKColor is unset.
        /// </summary>
        public CMYKColorResult ActualCMYKValues(TrayDescription trayDescription, string color)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            var result = new CMYKColorResult();
            try
            {
                PJServiceErrorHelper.AssertIsNotNullOrWhiteSpace(() => color);

                var clr = ColorTranslator.FromHtml(color);
                var rgbaColor = RGBAColor.Create(clr.R, clr.G, clr.B, clr.A);
                var printerGender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == trayDescription.PrinterDescription.GenderName);
                result.CMYKColor = TransformationManagerWrapper.GetRGBAtoCMYKColor(
                    trayDescription.TrayTransformationId,
                    trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId,
                    trayDescription.LoadedMaterials.TrayMaterials.Count,
                    trayDescription.UserPreferences.UseBlueNoiseDithering,
                    trayDescription.LoadedMaterials.InputColorProfileFileName,
                    rgbaColor);
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "ActualCMYKValues");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Packs the tray in the background and opens the result in the assembly map viewer through
        /// a DummyServer. It validates first and returns false when validation cannot run or finds
        /// invalid models; it then writes a machine state into a merged printer database that
        /// matches the tray's gender, materials, supports and print mode. Once that state is
        /// stored, the SceneBuilder is handed to a background task, and the method returns whether
        /// the viewer process appeared within five minutes rather than whether packing succeeded.
        /// </summary>
        public bool OpenInAssemblyMap(TaskHelper taskHelper, TrayDescription trayDescription, string printModeTypeIdStr)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            // Ownership of the builder moves to the background task once disposedByTask is set;
            // until then the finally block disposes it.
            SceneBuilder sceneBuilder = null;
            var disposedByTask = false;
            try
            {
                var printModeTypeId = int.Parse(printModeTypeIdStr);
                sceneBuilder = new SceneBuilder();
                trayDescription.PackParams = new PackTray
                {
                    PackUrl = Path.ChangeExtension(Path.GetTempFileName(), eFileTrayType.Dmet.ToString()),
                    PrintMode = printModeTypeId
                };
                sceneBuilder.BuildScene(trayDescription);
                var validationResult = sceneBuilder.ValidateTrayAsync(taskHelper);

                if (validationResult == null || validationResult.Result == null)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("OpenInAssemblyMap: Failed to execute Validation on the tray");
                    Common.LoggerWrapper.Logger.Instance.StampEnd();
                    return false;
                }

                if (validationResult.Result.Item1 == eErrorCode.Failure)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("OpenInAssemblyMap: Tray Validation finish with errors, there are some Invalid models on the tray.");
                    Common.LoggerWrapper.Logger.Instance.StampEnd();
                    return false;
                }

                // This call passes a predicate that always returns true, while
                // OverridePrintModeParameters passes one that depends on the cut-settings table.
                var newDatabasePath = SceneBuilder.CreatePrinterDatabaseAndMergeCustomValues(trayDescription.PrinterDescription, () => true);

                using (CDbClr DbClrInst = new CDbClr(newDatabasePath))
                {
                    var printerType = trayDescription.PrinterDescription.PrinterType;
                    var machineState = new SourceMachineState(trayDescription.PrinterDescription.PrinterId);

                    var gender = SceneBuilder.GetGender(trayDescription.PrinterDescription.GenderName);

                    var apiServiceVersion = GetApiServiceVersion();

                    if (DbClrInst.GetCurrentMachineState(machineState))
                    {
                        // A new state is built from the current one and then edited; resin and
                        // support ids are chosen by matching the tray's material and support names
                        // against the gender's dictionaries.
                        var newMachineState = new SourceMachineState(machineState);

                        newMachineState.MachineTypeId = gender.PrinterTypeId;
                        newMachineState.ResinIds.Clear();
                        newMachineState.ResinIds.AddRange(gender.Resins.Where(x => trayDescription.LoadedMaterials.TrayMaterials.Contains(x.Value.Name)).Select(x => x.Key));
                        newMachineState.SupportIds.Clear();
                        newMachineState.SupportIds.AddRange(gender.Supports.Where(x => trayDescription.LoadedMaterials.TraySupports.Contains(x.Value.Name)).Select(x => x.Key));
                        newMachineState.PrintModeTypeId = printModeTypeId;

                        // Counts as true when the key is absent. bool.TryParse sets the out value
                        // to false when parsing fails, so a present but unparsable value such as
                        // "yes" selects the port-57002 constructor below.
                        var openAssemblyMapServerIfButtonEnabled = true;
                        if (ConfigurationManager.AppSettings.AllKeys.Contains(OpenAssemblyMapServerIfButtonEnabled))
                        {
                            bool.TryParse(ConfigurationManager.AppSettings[OpenAssemblyMapServerIfButtonEnabled],
                                out openAssemblyMapServerIfButtonEnabled);
                        }

                        if (DbClrInst.SetCurrentMachineState(newMachineState))
                        {
                            // Set before Task.Run so the outer finally does not dispose a builder
                            // the task is still using; the task's own finally disposes it once
                            // packing and preview end.
                            disposedByTask = true;
                            Task.Run(async delegate
                            {
                                try
                                {
                                    try
                                    {
                                        // The pack is given an empty estimation list.
                                        await sceneBuilder.PackAsync(apiServiceVersion, trayDescription.PackParams, new List<PrintModeEstimations>(), trayDescription.UserPreferences, taskHelper);
                                        // When the setting is false the constructor with explicit
                                        // port 57002 and three extra flags is used; otherwise the
                                        // two-argument constructor is used.
                                        using (
                                            var dummyServer = !openAssemblyMapServerIfButtonEnabled
                                                ? new DummyServer(57002, newMachineState.PrinterConnectionUId, newDatabasePath, false, true, true)
                                                : new DummyServer(newMachineState.PrinterConnectionUId, newDatabasePath)
                                            )
                                        {
                                            dummyServer.ExecuteOnDummyServer(client =>
                                            {
                                                var previewResult = client.PreviewFile(trayDescription.PackParams.PackUrl);
                                                if (!previewResult)
                                                {
                                                    Common.LoggerWrapper.Logger.Instance.Error("Failed to preview file");
                                                    // On a failed preview the server is told not to wait
                                                    // for exit before the using block disposes it.
                                                    dummyServer.SetWaitForDummyServerExit(false);
                                                }
                                            });
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Common.LoggerWrapper.Logger.Instance.Error("Dummy server open and execute failed:", e);
                                        return false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Common.LoggerWrapper.Logger.Instance.Error("Could not create temp file:", ex);
                                    return false;
                                }
                                finally
                                {
                                    sceneBuilder.Dispose();
                                }

                                return true;
                            });

                            // The background task is not awaited; this only polls for the viewer
                            // process, so a pack failure after this point is logged by the task
                            // but not reported to the caller.
                            return WaitForAMProcess();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "OpenInAssemblyMap");
            }
            finally
            {
                if (!disposedByTask && sceneBuilder != null)
                {
                    sceneBuilder.Dispose();
                }
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();

            return true;
        }

        /// <summary>
        /// Times only the construction, logging it as "&lt;operation&gt; preparation", and returns
        /// the builder to the caller, who owns its disposal.
        /// </summary>
        private SceneBuilder CreateSceneBuilder(string operationName, TrayDescription trayDescription, TaskHelper taskHelper, bool useKatana = false)
        {
            using (StopWatcher.Measure("Time for " + operationName + " preparation"))
            {
                return new SceneBuilder(trayDescription, taskHelper, useKatana);
            }
        }

        /// <summary>
        /// Common wrapper for builder-based operations: sets the progress step count, builds and
        /// times the builder, runs the action inside a second timing scope, and disposes the
        /// builder. Cancellation is logged and swallowed; other exceptions, including ones thrown
        /// by the action itself, go to the error helper under this method's name rather than the
        /// operation's.
        /// </summary>
        private void RunSceneBuilderOperation(string operationName, TrayDescription trayDescription, TaskHelper taskHelper, bool useKatana, int numberOfProgressStages, Action<SceneBuilder> action)
        {
            try
            {
                taskHelper.NumProgressSteps = numberOfProgressStages;
                using (var sceneBuilder = CreateSceneBuilder(operationName, trayDescription, taskHelper, useKatana))
                {
                    using (StopWatcher.Measure("Time for " + operationName + " operation"))
                    {
                        action(sceneBuilder);
                    }
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info(operationName + " was canceled", ae);
                    return;
                }

                PJServiceErrorHelper.HandleException(ae, "RunSceneBuilderOperation");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "RunSceneBuilderOperation");
            }
        }

        /// <summary>
        /// Slices the tray for preview through the Katana builder, optionally cropping the
        /// background out of the written slice images. A non-Katana tray throws before any work,
        /// straight to the caller; errors inside the operation are handled by
        /// RunSceneBuilderOperation.
        /// </summary>
        public bool SlicePreview(TaskHelper taskHelper, SlicePreviewRequest inputParams)
        {
            using (Common.LoggerWrapper.Logger.Instance.MeasureMethod())
            {
                TrayDescription trayDescription = inputParams.TrayDescription;

                if (trayDescription.UserPreferences.slicerID != eSlicerType.Katana)
                {
                    throw new Exception("SlicePreview is supported for Katana only");
                }

                // GetCurrentMethod returns "SlicePreview" here, which names the timing and
                // cancellation log entries.
                RunSceneBuilderOperation(GetCurrentMethod(), trayDescription, taskHelper, true, 2, sceneBuilder =>
                {
                    var result = sceneBuilder.SlicePreviewAsync(inputParams).Result;

                    if (result != eErrorCode.Success)
                    {
                        throw new Exception("SlicePreview failed, see PolyJet Service logs for more details");
                    }
                    if (inputParams.CropBackground)
                    {
                        try
                        {
                            // The uncropped slices are moved aside first so the cropper can write
                            // to the original path: with output path out/slices the source becomes
                            // out/slices-temp, which is removed afterwards. Mid-grey 127,127,127
                            // is passed to the cropper as the colour to crop.
                            string newPath = inputParams.SlicesOutputPath + "-temp";
                            Directory.Move(inputParams.SlicesOutputPath, newPath);
                            PJService.Utils.ImageCropper.Crop(newPath, inputParams.SlicesOutputPath, Color.FromArgb(127, 127, 127));
                            Directory.Delete(newPath, true);
                        }
                        catch (Exception e)
                        {
                            // Wrapped so the message names the crop step; RunSceneBuilderOperation
                            // then routes it to the error helper.
                            throw new Exception("SlicePreview crop failed: ", e);
                        }
                    }
                });
            }
            return true;
        }

        /// <summary>
        /// Starts a DAC session: any existing session is closed, the resolution is checked, a new
        /// random id is drawn, and a Katana SceneBuilder is initialised for DAC. The bone data of
        /// the first tray item, the model depth and the image preferences are stored for the render
        /// calls that follow, which must quote the returned SessionId.
        /// </summary>
        public DacOperationResult OpenSession(TaskHelper taskHelper, DacOperationRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.Info("Open Session for DAC operation");
            DacOperationResult result = null;
            taskHelper.NumProgressSteps = 1;
            // One session per instance: opening a new one first closes the previous one and
            // disposes its builder.
            if (CurrentSessionId > 0)
            {
                CloseSession(taskHelper, CurrentSessionId);
            }
            if (inputParams.ResolutionX <= 0 || inputParams.ResolutionY <= 0 || inputParams.ResolutionZ <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC operation resolution is not valid.");
                return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
            }
            var randomBytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // Maps four random bytes onto 1 .. int.MaxValue − 1: the unsigned value modulo
            // 2147483646 is 0 .. 2147483645, plus one. A raw value of 0 gives 1, so the id is
            // never 0, which the other methods treat as no session.
            CurrentSessionId = (int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)(int.MaxValue - 1)) + 1;
            try
            {
                if (inputParams.TrayDescription.UserPreferences.slicerID != eSlicerType.Katana)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("DAC operation is supported for Katana only.");
                    return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
                }
                DacSceneBuilder = this.CreateSceneBuilder(this.GetCurrentMethod(), inputParams.TrayDescription, taskHelper, true);
                // Checked after the builder is created from the tray; the builder stays in
                // DacSceneBuilder either way.
                if (inputParams.TrayDescription.Invalid)
                {
                    return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
                }
                result = DacSceneBuilder.DacInitAsync(inputParams).Result;
                if (result.DacErrorCode != Common.Data.Enums.DacErrorCode.No_Error)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("DAC open session failed, see PolyJet Service logs for more details");
                }
                // Set even when DacInitAsync reported an error code, so the caller sees both the
                // error and the id.
                result.SessionId = CurrentSessionId;
                // TrayItems[0] must exist; an empty tray throws into the general catch.
                LongBoneData = inputParams.TrayDescription.TrayItems[0].LongBoneData;
                SaveDacImage = inputParams.TrayDescription.UserPreferences.SaveDacImage;
                UseDacCPUSlicing = inputParams.TrayDescription.UserPreferences.UseDacCPUSlicing;
                ModelDepth = inputParams.ModelDepth;

                // The setting can only switch saving on; see SaveDacImageConfig.
                if (ConfigurationManager.AppSettings.AllKeys.Contains(SaveDacImageConfig))
                {
                    var ans = false;
                    bool.TryParse(ConfigurationManager.AppSettings[SaveDacImageConfig], out ans);
                    if (ans)
                        SaveDacImage = true;
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Open DAC session was canceled: " + ae);
                    // Cancellation returns id −1 with progress 100 and leaves the session fields
                    // as they were at that point.
                    return new DacOperationResult(-1, 100, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
                }
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(ae, "OpenSession");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(e, "OpenSession");
            }
            Common.LoggerWrapper.Logger.Instance.Info("End of Open session for DAC. Established session : {0}", result.SessionId.ToString());

            return result;
        }

        /// <summary>
        /// Computes the material distribution limits of the requested DAC region for the open
        /// session. A mismatched or non-positive id returns an empty distribution, and the
        /// CloseSession call made then finds no matching session; an exception while computing
        /// closes the session, goes to the error helper, and also returns an empty distribution.
        /// </summary>
        public DacLimitationResult DAClimitations(TaskHelper taskHelper, DacOperationRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.Info("DAC Limitation request started for session ID: {0}", inputParams.SessionId.ToString());

            ModulatedMaterialDistributionDictionary dac_limitations = new ModulatedMaterialDistributionDictionary();

            if (CurrentSessionId != inputParams.SessionId || inputParams.SessionId <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC error: Current session id is different from requested or not exist. ");
                CloseSession(taskHelper, inputParams.SessionId);
                return new DacLimitationResult(dac_limitations);
            }

            try
            {
                // HandleLimitations reads the region from DacInputJSON and uses DacSceneBuilder,
                // so it needs the session opened by OpenSession.
                dac_limitations = HandleLimitations(inputParams);
            }
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC limitation check was canceled: " + e);
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(e, "DAClimitations");
            }

            return new DacLimitationResult(dac_limitations);
        }


        /// <summary>
        /// Renders one DAC slice for the open session. The request's GC-format JSON is translated
        /// with the session's bone length and model depth, passed on as TranslatedJson, rendered,
        /// and returned both as raw bytes and as Base64 in SliceImage. Mismatched ids return
        /// Session_Not_Open and bad resolutions or failed translations return
        /// Session_Parameters_Are_Off; a render error code throws and, like other non-cancellation
        /// exceptions, closes the session.
        /// </summary>
        public DacOperationResult RenderDACSlice(TaskHelper taskHelper, DacOperationRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.Info("Render slice for DAC started for session ID: {0}", inputParams.SessionId.ToString());

            DacOperationResult result = null;
            taskHelper.NumProgressSteps = 1;
            if (CurrentSessionId != inputParams.SessionId || inputParams.SessionId <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC error: Current session id is different from requested or not exist. ");
                CloseSession(taskHelper, inputParams.SessionId);
                return new DacOperationResult(inputParams.SessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Not_Open);
            }
            if (inputParams.ResolutionX <= 0 || inputParams.ResolutionY <= 0 || inputParams.ResolutionZ <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC operation resolution is not valid.");
                return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
            }

            try
            {
                string translated;
                string id;
                // ModelDepth.Value requires that OpenSession stored a depth; this call also
                // refreshes GcBackgroundDacLayer for later limitation checks.
                if (!TranslateToOldJson(inputParams.DacInputJSON, out translated, out id, LongBoneData, ModelDepth.Value))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("DAC json translation failed.");
                    return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
                }
                inputParams.TranslatedJson = translated;
                result = DacSceneBuilder.DacRenderSlice(taskHelper, inputParams).Result;

                if (result.DacErrorCode != Common.Data.Enums.DacErrorCode.No_Error)
                {
                    throw new Exception("DAC render a slice failed, see PolyJet Service logs for more details");
                }
                result.SessionId = CurrentSessionId;
                result.SliceImage = Convert.ToBase64String(result.SliceImagePj);
                // When enabled, each render overwrites the same DacSavedImage.png in the temp
                // folder; the bytes are decoded through System.Drawing before saving.
                if (SaveDacImage)
                {
                    Image newImage;
                    using (var ms = new MemoryStream())
                    {
                        ms.Write(result.SliceImagePj.ToArray(), 0, result.SliceImagePj.Length);
                        newImage = Image.FromStream(ms);
                        var path = Path.GetTempPath() + "\\DacSavedImage.png";
                        Common.LoggerWrapper.Logger.Instance.Info("Trying to write to disk in path {0}", path);
                        newImage.Save(path);
                    }
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Send DAC slice was canceled: " + ae);
                    return new DacOperationResult(-1, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);

                }
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(ae, "RenderDACSlice");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Error("General Error- DAC slice was canceled: " + e);
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(e, "RenderDACSlice");
            }
            Common.LoggerWrapper.Logger.Instance.Info("End of Render slice for DAC.");

            return result;
        }

		/// <summary>
		/// Renders one slice in which several tray items each get their own DAC assignment. Every
		/// assignment is translated with the bone data and model depth of the tray item whose id is
		/// its key, found in the flattened item list, and the translated functions go to the
		/// session builder keyed by item id. An item that is missing or lacks bone data or depth
		/// fails the whole call with Input_Arguments_Are_Off.
		/// </summary>
		public DacOperationResult RenderDigitalAnatomySlice(TaskHelper taskHelper, DigitalAnatomyRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.Info("Render slice for DAC started for session ID: {0}", inputParams.SessionId.ToString());

            DacOperationResult result = null;
            taskHelper.NumProgressSteps = 1;
            if (CurrentSessionId != inputParams.SessionId || inputParams.SessionId <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC error: Current session id is different from requested or not exist. ");
                CloseSession(taskHelper, inputParams.SessionId);
                return new DacOperationResult(inputParams.SessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Not_Open);
            }
            if (inputParams.ResolutionX <= 0 || inputParams.ResolutionY <= 0 || inputParams.ResolutionZ <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC operation resolution is not valid.");
                return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
            }

            try
            {
                IList<TrayItem> trayItems = TrayItemUtilities.FlattenTrayItems(inputParams.TrayDescription.TrayItems);

                Dictionary<string, string> translatedAssignments = new Dictionary<string, string>();
                foreach (var assignment in inputParams.Assignments)
                {
                    var trayItemId = assignment.Key;
                    var ti = trayItems.FirstOrDefault(item => item.Id == trayItemId);
                    var ld = ti?.LongBoneData;
                    var md = ti?.ModelDepth;
                    // Each translation also overwrites GcBackgroundDacLayer, so after the loop it
                    // holds the background of the last assignment.
                    if (!(md.HasValue && ld != null && TranslateToOldJson(assignment.Value, out var translatedFunction, out var id, ld, md.Value)))
                    {
                        Common.LoggerWrapper.Logger.Instance.Error("DAC json translation failed.");
                        return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Input_Arguments_Are_Off);
                    }
                    // Dictionary.Add throws on a repeated item id, which lands in the general
                    // catch and closes the session.
                    translatedAssignments.Add(trayItemId, translatedFunction);
                }

                result = DacSceneBuilder.DigitalAnatomyRenderSlice(taskHelper, translatedAssignments, inputParams).Result;
                // Here the image is saved before the error code is checked, so it is written even
                // for a render that reports an error.
                if (SaveDacImage)
                {
                    Image newImage;
                    using (var ms = new MemoryStream())
                    {
                        ms.Write(result.SliceImagePj.ToArray(), 0, result.SliceImagePj.Length);
                        newImage = Image.FromStream(ms);
                        var path = Path.GetTempPath() + "\\DacSavedImage.png";
                        Common.LoggerWrapper.Logger.Instance.Info("Trying to write to disk in path {0}", path);
                        newImage.Save(path);
                    }
                }

                if (result.DacErrorCode != Common.Data.Enums.DacErrorCode.No_Error)
                {
                    throw new Exception("DAC render a slice failed, see PolyJet Service logs for more details");
                }
                result.SessionId = CurrentSessionId;
                result.SliceImage = Convert.ToBase64String(result.SliceImagePj);
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Send DAC slice was canceled: " + ae);
                    return new DacOperationResult(-1, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);

                }
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(ae, "RenderDigitalAnatomySlice");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Error("General Error- DAC slice was canceled: " + e);
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(e, "RenderDigitalAnatomySlice");
            }
            Common.LoggerWrapper.Logger.Instance.Info("End of Render slice for DAC.");

            return result;
        }

        /// <summary>
        /// Renders every slice of the session to SlicesOutputPath. Before rendering, the request
        /// JSON is translated, encrypted and written to JsonOutputPath by SaveDacJson; a failed
        /// write returns Session_Parameters_Are_Off, and a missing model depth makes SaveDacJson
        /// throw, which leaves this method because that call sits outside the try.
        /// </summary>
        public DacOperationResult RenderDACAllSlices(TaskHelper taskHelper, DacOperationRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.Info("Render all slices for DAC started.Session ID: {0}", inputParams.SessionId.ToString());
            

            DacOperationResult result = null;
            taskHelper.NumProgressSteps = 1;
            if (CurrentSessionId != inputParams.SessionId || inputParams.SessionId <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC error: Current session id is different from requested or not exist. ");
                CloseSession(taskHelper, inputParams.SessionId);
                return new DacOperationResult(inputParams.SessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Not_Open);
            }
            if (inputParams.ResolutionX <= 0 || inputParams.ResolutionY <= 0 || inputParams.ResolutionZ <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC operation resolution is not valid.");
                return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);

            }
            if (!SaveDacJson(inputParams.DacInputJSON, inputParams.JsonOutputPath, LongBoneData, ModelDepth))
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC json translation failed.");
                return new DacOperationResult(CurrentSessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
            }

            try
            {
                result = DacSceneBuilder.DacRenderSlices(taskHelper, inputParams).Result;
                if (result.DacErrorCode != Common.Data.Enums.DacErrorCode.No_Error)
                {
                    throw new Exception("DAC render all slices failed, see PolyJet Service logs for more details");
                }
                // The images stay on disk and only their folder is reported, unlike the
                // single-slice calls that return the image.
                result.SliceImagesPath = inputParams.SlicesOutputPath;
                result.SessionId = CurrentSessionId;
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Render DAC all slices was canceled: " + ae);
                    return new DacOperationResult(-1, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
                }
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(ae, "RenderDACAllSlices");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                CloseSession(taskHelper, inputParams.SessionId);
                PJServiceErrorHelper.HandleException(e, "RenderDACAllSlices");
            }
            Common.LoggerWrapper.Logger.Instance.Info("End of render all slices for DAC.");
            return result;
        }

        /// <summary>
        /// Ends the session whose id matches: the builder is disposed and the id, bone data and
        /// builder reference are cleared. A different or non-positive id returns Session_Not_Open
        /// and leaves any session open. SaveDacImage and GcBackgroundDacLayer keep their values.
        /// </summary>
        public DacOperationResult CloseSession(TaskHelper taskHelper, int sessionId)
        {
            Common.LoggerWrapper.Logger.Instance.Info("Close session for DAC started. Session ID: {0}", sessionId.ToString());

            taskHelper.NumProgressSteps = 1;
            DacOperationResult result = null;
            if (CurrentSessionId != sessionId || sessionId <= 0)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC error: Current session id is different from requested or not exist. ");
                return new DacOperationResult(sessionId, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Not_Open);
            }

            try
            {
                if (DacSceneBuilder != null)
                {
                    DacSceneBuilder.Dispose();
                }
                CurrentSessionId = 0;
                result = new DacOperationResult(0, 0, null, "", Common.Data.Enums.DacErrorCode.No_Error);
                LongBoneData = null;
                DacSceneBuilder = null;
                ModelDepth = 0;

            }
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Error("DAC CloseSession was canceled: " + e);
                return new DacOperationResult(-1, 0, null, "", Common.Data.Enums.DacErrorCode.Session_Parameters_Are_Off);
            }
            Common.LoggerWrapper.Logger.Instance.Info("End of Close session for DAC.");

            return result;
        }

        /// <summary>
        /// Translates GC-format DAC JSON into the slicer's older format, prefixed with "DAC-",
        /// using the bone length and model depth to scale it. As a side effect it stores the
        /// translator's background layer in GcBackgroundDacLayer. Any failure, including null bone
        /// data, yields false with both outputs set to empty strings.
        /// </summary>
        public bool TranslateToOldJson(String input, out String translated, out String anatomyId,
            LongBoneData longBoneData, float modelDepth)
        {
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("De-serializing GC formatted json to translate.");
                Translation.GcDeserializer deserializer = new Translation.GcDeserializer(input);
                // The id is read before the bone-data check, but every failure path resets it to
                // an empty string.
                anatomyId = deserializer.GcRoot.id;
                if (longBoneData == null)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Long bone data is empty!");
                    throw new Exception("Long bone data cannot be empty!");
                }
                Translation.GcToSlicerTranslator translator = new Translation.GcToSlicerTranslator(longBoneData.Length,
                    modelDepth);
                translated = "DAC-" + translator.Translate(deserializer);
                GcBackgroundDacLayer = translator.BackgroundLayer;
            }
            catch (IOException e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("I\\O exception while translating json" + e1.Message);
                translated = "";
                anatomyId = "";
                return false;
            }
            catch (Exception e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while translating json" + e1.Message);
                translated = "";
                anatomyId = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Computes how the tray's resins would be mixed for the region described by a GC layer,
        /// keyed by modulation step. Without a layer argument the request JSON is translated and
        /// its current layer used; the recursive calls from the Perlin and Turing paths pass the
        /// stored background layer with recursion off. Saved digital materials referenced by the
        /// layer are added to the resin list first, then the layer's function type picks the
        /// distribution model; an unknown type throws.
        /// </summary>
        ModulatedMaterialDistributionDictionary HandleLimitations(DacOperationRequest inputParams, Translation.GcLayerFormat gcBackgroundDacLayer = null, 
                                                                                                                            List<Translation.SavedDigitalMaterial> savedDigitalMaterials = null, bool recursion = true)
        {
            Translation.GcLayerFormat layer;
            Translation.GcToSlicerTranslator translator = new Translation.GcToSlicerTranslator(30, 10); //So far not imported so this is meaningless.
            if (gcBackgroundDacLayer != null)
                layer = gcBackgroundDacLayer;
            else
            {
                Translation.GcDeserializer deserializer = new Translation.GcDeserializer(inputParams.DacInputJSON);
                translator.Translate(deserializer);
                layer = translator.CurrentLayer;
            }
            List<List<sDMunit>> resins = new List<List<sDMunit>>();

            var trayMaterialsInfo = GetMaterialsInfo(inputParams.TrayDescription);

            // Recursive calls pass in the outer translator's saved digital materials, since when a
            // background layer is given this translator never translates anything itself.
            if (savedDigitalMaterials != null)
                translator.SavedDigitalMaterials = savedDigitalMaterials;


            if(translator.SavedDigitalMaterials != null && translator.SavedDigitalMaterials.Count > 0)
            {
                string BackgroundMaterial = translator.CurrentLayer.NoiseFunction?.BackgroundMaterial;
                string SphereMaterial = translator.CurrentLayer.NoiseFunction?.SphereMaterial;
                string GyroidMaterial = translator.CurrentLayer.NoiseFunction?.GyroidMaterial;
                string Material = translator.CurrentLayer.NoiseFunction?.Material;
                string UniformMix = translator.CurrentLayer.NoiseFunction?.Materials;
                string PerlinMix = translator.CurrentLayer.NoiseFunction?.Materials;
                string DistributionMap = translator.CurrentLayer.NoiseFunction?.DistributionMap;
                string FibersCore = translator.CurrentLayer.NoiseFunction?.FibersCoreMaterial;
                string FibersCoat = translator.CurrentLayer.NoiseFunction?.FibersCoatingMaterial;
                string FibersBack = translator.CurrentLayer.NoiseFunction?.FibersBackgroundMaterial;

                foreach (var digitalMaterial in translator.SavedDigitalMaterials)
                {
                    string name = digitalMaterial.name;

                    // A saved digital material counts when a single-material field equals its name
                    // or a mix string contains the name in double quotes; with a name DM1, a mix
                    // naming "DM10" does not match because the quotes must surround exactly DM1.
                    if (BackgroundMaterial == name || SphereMaterial == name || GyroidMaterial == name ||
                        Material == name || ((UniformMix != null && UniformMix.Contains("\"" + name + "\"")) ||
                        (PerlinMix != null && PerlinMix.Contains("\"" + name + "\"")) || 
                        (DistributionMap != null && DistributionMap.Contains("\"" + name + "\"")) ) ||
                        FibersCore == name || FibersCoat == name || FibersBack == name)
                    {
                        // Each matching digital material becomes one multi-unit entry, appended
                        // before any plain resin, so it takes the first positions of the list
                        // handed to the distribution model.
                        resins.Add(HandleDigitalMaterials(digitalMaterial.digitalMaterialFunction.distributionMap, trayMaterialsInfo));
                    }
                }
            }

            Dictionary<short, double> materialDistribution = new Dictionary<short, double>();
            var existingDistributionType = layer.NoiseFunction.FunctionType;
            if (existingDistributionType == Translation.GcPaintingTypes.GYROID.ToString())
            {
                // Gyroid, Perlin, Turing and digital-material layers return their own rounded,
                // possibly modulated result; only cubes, spheres and fibers fall through to the
                // rounding loop below.
                return DeriveModulatedGyroidMaterialDistributionFrom(layer, translator, trayMaterialsInfo, resins);
            }
            if (existingDistributionType == Translation.GcPaintingTypes.PERLIN.ToString())
            {

                return DeriveModulatedPerlinMaterialDistributionFrom(layer, trayMaterialsInfo,
                    translator, resins, inputParams, recursion);
            }
            if (existingDistributionType == Translation.GcPaintingTypes.TURING.ToString())
            {

                return DeriveModulatedTuringMaterialDistributionFrom(layer, trayMaterialsInfo,
                    translator, resins, inputParams, recursion);
            }

            if (existingDistributionType == Translation.GcPaintingTypes.CUBES.ToString())
            {
                var S_Cube = layer.NoiseFunction.CubeSize;
                var D_Cube = layer.NoiseFunction.CubesDistance;
                // Fraction of a cell filled by the cube material: the cube edge over the cell
                // pitch (edge plus gap), cubed. Background is added before the cube material, so
                // it precedes it in the resin list.
                double material0Vol = (float)Math.Pow((S_Cube / (S_Cube + D_Cube)), 3);
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.BackgroundMaterial, resins);
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.Material, resins);
                materialDistribution = DacSceneBuilder.GetResinDistributionDiagCubes(material0Vol, resins);
                Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            }
            else if (existingDistributionType == Translation.GcPaintingTypes.SPHERE.ToString())
            {
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.SphereMaterial, resins);
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.BackgroundMaterial, resins);
                // Coverage arrives in percent and is passed as a fraction, e.g. 40 becomes 0.4;
                // sphere material goes before background here, the reverse of the cube order.
                materialDistribution = DacSceneBuilder.GetResinDistributionSpheres(layer.NoiseFunction.SphereCoveragePercentage / 100f, (short)layer.NoiseFunction.NumberSpheresPerCell, resins);
                Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            }
            else if (existingDistributionType == Translation.GcPaintingTypes.DIGITAL_MATERIAL.ToString())
            {
                return DeriveModulatedUniformMaterialDistributionFrom(layer.NoiseFunction, trayMaterialsInfo, resins);
            }
            else if (existingDistributionType == Translation.GcPaintingTypes.FIBERS.ToString())
            {
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.FibersCoreMaterial, resins);
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.FibersCoatingMaterial, resins);
                AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.FibersBackgroundMaterial, resins);
                var D_fiber = layer.NoiseFunction.FibersDistance;
                var R_fiber = layer.NoiseFunction.FibersCoreRad;
                // Outer fiber radius is the core radius plus the coat thickness, e.g. 0.5 and 0.2
                // give 0.7; core, coat and background were added in that order.
                double r_fiber = R_fiber + layer.NoiseFunction.FibersCoatThickness;
                materialDistribution = DacSceneBuilder.GetResinDistributionFibers(D_fiber, R_fiber, r_fiber, layer.NoiseFunction.BidirectionalAngle, resins);
                Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            }
            else
            {
                Common.LoggerWrapper.Logger.Instance.Error("Unrecognized region parameters.");
                throw new Exception("DAC limitations validation failure.");
            }
            // Rounds each share to three decimals, away from zero at the midpoint, e.g. 0.4567
            // becomes 0.457; the key list is copied first because the dictionary is written while
            // looping.
            foreach (var key in materialDistribution.Keys.ToList())
                materialDistribution[key] = Math.Round(materialDistribution[key], 3, MidpointRounding.AwayFromZero);

            return new ModulatedMaterialDistributionDictionary(materialDistribution);
        }

        /// <summary>
        /// Same rounding as in HandleLimitations, returned as a new dictionary so the input stays
        /// unchanged.
        /// </summary>
        private static Dictionary<short, double> WithRoundedValues(Dictionary<short, double> materialConcentrations)
        {
            return materialConcentrations.ToDictionary(entry => entry.Key, entry => Math.Round(entry.Value, 3, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// With noise modulation off (any value other than the exact string "true"), the layer's
        /// own ranges and materials give one distribution. With it on, each modulation step gives
        /// its own distribution keyed by its position, 0, 1, 2 and so on.
        /// </summary>
        private ModulatedMaterialDistributionDictionary
            DeriveModulatedPerlinMaterialDistributionFrom(Translation.GcLayerFormat layer, PJService.Data.Materials.TrayMaterialsInfo trayMaterialsInfo,
                                                            Translation.GcToSlicerTranslator translator, List<List<sDMunit>> resins, DacOperationRequest requestParameters, bool recursion)
        {
            if (layer.NoiseFunction.NoiseModulationEnabled != "true")
            {
                return new ModulatedMaterialDistributionDictionary(DerivePerlinMaterialDistributionFrom(
                    layer.NoiseFunction.Ranges,
                    layer.NoiseFunction.Materials,
                    layer.Name,
                    trayMaterialsInfo, translator, resins, requestParameters, recursion));
            }

            return new ModulatedMaterialDistributionDictionary(layer.NoiseFunction.NoiseModulationSteps
                .Select((step, index) =>
                {
                    // Each step starts from a copy of the shared resin list, so materials one step
                    // appends do not carry into the next: if the list holds one digital material
                    // and step 0 adds two resins, step 1 still starts with one entry. The copy is
                    // shallow, so the inner unit lists are shared.
                    var stepResins = new List<List<sDMunit>>(resins);
                    var materialDistribution = DerivePerlinMaterialDistributionFrom(step.ranges, step.materials, layer.Name,
                        trayMaterialsInfo, translator, stepResins, requestParameters, recursion);
                    return new
                    {
                        Index = index,
                        MaterialDistribution = materialDistribution
                    };
                }).ToDictionary(step => (short)step.Index, step => step.MaterialDistribution));
        }

        /// <summary>
        /// Turing counterpart of the Perlin method above, with the same modulation switch and
        /// per-step copy.
        /// </summary>
        private ModulatedMaterialDistributionDictionary
            DeriveModulatedTuringMaterialDistributionFrom(Translation.GcLayerFormat layer, TrayMaterialsInfo trayMaterialsInfo,
                                                            Translation.GcToSlicerTranslator translator, List<List<sDMunit>> resins, DacOperationRequest requestParameters, bool recursion)
        {
            if (layer.NoiseFunction.NoiseModulationEnabled != "true")
            {
                return new ModulatedMaterialDistributionDictionary(DeriveTuringMaterialDistributionFrom(
                    layer.NoiseFunction.Ranges,
                    layer.NoiseFunction.Materials,
                    layer.Name,
                    trayMaterialsInfo, translator, resins, requestParameters, recursion));
            }

            return new ModulatedMaterialDistributionDictionary(layer.NoiseFunction.NoiseModulationSteps
                .Select((step, index) =>
                {
                    var stepResins = new List<List<sDMunit>>(resins);
                    var materialDistribution = DeriveTuringMaterialDistributionFrom(step.ranges, step.materials, layer.Name,
                        trayMaterialsInfo, translator, stepResins, requestParameters, recursion);
                    return new
                    {
                        Index = index,
                        MaterialDistribution = materialDistribution
                    };
                }).ToDictionary(step => (short)step.Index, step => step.MaterialDistribution));
        }

        /// <summary>
        /// Parses the Perlin ranges and materials into parallel lists of materials, spatial
        /// frequencies and influence ratios, adds each material to the resin list, and asks the
        /// session builder for the resulting distribution. For any layer other than the stored
        /// background, when recursion is allowed, the background layer's own distribution is
        /// computed first and passed in as the existing materials.
        /// </summary>
        private MaterialDistributionDictionary
            DerivePerlinMaterialDistributionFrom(string ranges, string materials, string layerName, TrayMaterialsInfo trayMaterialsInfo,
                                                    Translation.GcToSlicerTranslator translator, List<List<sDMunit>> resins, DacOperationRequest requestParameters, bool recursion)
        {
            List<string> p_materials;
            List<float> spatial_fq;
            List<float> influence_ratios;

            Translation.GcToSlicerTranslator.PerlinStringToValues(ranges, materials, out p_materials, out spatial_fq, out influence_ratios);

            List<double> spatial_fq_doubles = new List<double>();
            spatial_fq_doubles = spatial_fq.ConvertAll((x => (double)x));
            List<double> influence_ratios_doubles = new List<double>();
            influence_ratios_doubles = influence_ratios.ConvertAll((x => (double)x));

            foreach (var mat in p_materials)
            {
                AddResin(translator, trayMaterialsInfo, mat, resins);
            }

            Dictionary<short, double> existingMaterials = new Dictionary<short, double>();
            // GcBackgroundDacLayer must have been set by TranslateToOldJson, or reading its Name
            // throws. The recursive call turns recursion off so it stops after one level, and the
            // entry under key "0" of its plain form is read with its keys parsed back to short.
            if (recursion && layerName != GcBackgroundDacLayer.Name)
                existingMaterials = HandleLimitations(requestParameters, GcBackgroundDacLayer, translator.SavedDigitalMaterials, false).
                        GetAsPlainDictionary()["0"].ToDictionary(entry => short.Parse(entry.Key), entry => entry.Value);

            Dictionary<short, double> materialDistribution = DacSceneBuilder.GetResinDistributionPerlin(existingMaterials,
                spatial_fq_doubles, influence_ratios_doubles, resins);
            Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            return new MaterialDistributionDictionary(WithRoundedValues(materialDistribution));
        }

        /// <summary>
        /// Turing counterpart: parses matrix sizes and diffusion rates instead of frequencies and
        /// influence ratios, and follows the same background recursion.
        /// </summary>
        private MaterialDistributionDictionary
            DeriveTuringMaterialDistributionFrom(string ranges, string materials, string layerName, TrayMaterialsInfo trayMaterialsInfo,
                                                    Translation.GcToSlicerTranslator translator, List<List<sDMunit>> resins, DacOperationRequest requestParameters, bool recursion)
        {
            List<string> t_materials;
            List<float> matrixSizes;
            List<float> dif_rates;

            Translation.GcToSlicerTranslator.TuringStringToValues(ranges, materials, out t_materials, out matrixSizes, out dif_rates);

            List<double> matrixSizes_doubles = new List<double>();
            matrixSizes_doubles = matrixSizes.ConvertAll((x => (double)x));
            List<double> dif_rates_doubles = new List<double>();
            dif_rates_doubles = dif_rates.ConvertAll((x => (double)x));

            foreach (var mat in t_materials)
            {
                AddResin(translator, trayMaterialsInfo, mat, resins);
            }

            Dictionary<short, double> existingMaterials = new Dictionary<short, double>();
            if (recursion && layerName != GcBackgroundDacLayer.Name)
                existingMaterials = HandleLimitations(requestParameters, GcBackgroundDacLayer, translator.SavedDigitalMaterials, false).
                        GetAsPlainDictionary()["0"].ToDictionary(entry => short.Parse(entry.Key), entry => entry.Value);

            Dictionary<short, double> materialDistribution = DacSceneBuilder.GetResinDistributionTuring(existingMaterials,
                matrixSizes_doubles, dif_rates_doubles, resins);
            Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            return new MaterialDistributionDictionary(WithRoundedValues(materialDistribution));
        }

        /// <summary>
        /// Gyroid counterpart of the modulation switch; each step supplies only a ratio, cast to
        /// float, while scale and materials come from the layer.
        /// </summary>
        private ModulatedMaterialDistributionDictionary
            DeriveModulatedGyroidMaterialDistributionFrom(Translation.GcLayerFormat layer, Translation.GcToSlicerTranslator translator,
                TrayMaterialsInfo trayMaterialsInfo, List<List<sDMunit>> resins)
        {
            if (layer.NoiseFunction.NoiseModulationEnabled != "true")
            {
                return new ModulatedMaterialDistributionDictionary(DeriveGyroidMaterialDistributionFrom(
                    layer.NoiseFunction.Ratio, layer, translator, trayMaterialsInfo, resins));

            }

            return new ModulatedMaterialDistributionDictionary(layer.NoiseFunction.NoiseModulationSteps
                .Select((step, index) =>
                {
                    var stepResins = new List<List<sDMunit>>(resins);
                    var materialDistribution = DeriveGyroidMaterialDistributionFrom((float)step.ratio, layer, translator, trayMaterialsInfo, stepResins);
                    return new
                    {
                        Index = index,
                        MaterialDistribution = materialDistribution
                    };
                }).ToDictionary(step => (short)step.Index, step => step.MaterialDistribution));
        }

        /// <summary>
        /// The ratio arrives in percent and is passed as a fraction, e.g. 25 becomes 0.25;
        /// background precedes the gyroid material in the resin list.
        /// </summary>
        private MaterialDistributionDictionary
            DeriveGyroidMaterialDistributionFrom(float ratio, Translation.GcLayerFormat layer, Translation.GcToSlicerTranslator translator,
                                                    TrayMaterialsInfo trayMaterialsInfo, List<List<sDMunit>> resins)
        {
            AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.BackgroundMaterial, resins);
            AddResin(translator, trayMaterialsInfo, layer.NoiseFunction.GyroidMaterial, resins);
            Dictionary<short, double> materialDistribution = DacSceneBuilder.GetResinDistributionGyroid(layer.NoiseFunction.Scale, ratio / 100, resins);
            Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));
            return new MaterialDistributionDictionary(WithRoundedValues(materialDistribution));
        }

        /// <summary>
        /// Appends a single-material entry with frequency 1 for the named material, searching model
        /// resins first and then support resins. Names that belong to a saved digital material are
        /// skipped, since HandleLimitations already added those as multi-unit entries. An unknown
        /// name throws ArgumentNullException, whose one-string constructor takes the text as the
        /// parameter name.
        /// </summary>
        private void AddResin(Translation.GcToSlicerTranslator translator, PJService.Data.Materials.TrayMaterialsInfo info, string matName, List<List<sDMunit>> resins)
        {
            if (!translator.SavedDigitalMaterials.Any(x => x.name == matName))
            {
                var material = info.Resins.ToList().Find(x => x.Name == matName);
                if (material == null)
                {
                    material = info.SupportResins.ToList().Find(x => x.Name == matName);
                    if (material == null)
                        throw new ArgumentNullException("Material cannot found.");
                }
                List<sDMunit> unit = new List<sDMunit>();
                sDMunit mat = new sDMunit { MaterialId = (ushort)material.Id, Frequency = 1 };
                unit.Add(mat);
                resins.Add(unit);
            }
               
        }

        /// <summary>
        /// Digital-material counterpart of the modulation switch; no copy is made here because
        /// DeriveUniformMaterialDistributionFrom builds its own list.
        /// </summary>
        private ModulatedMaterialDistributionDictionary
            DeriveModulatedUniformMaterialDistributionFrom(Translation.NoiseFunctionGcFormat noiseFunction, 
                PJService.Data.Materials.TrayMaterialsInfo trayMaterialsInfo, List<List<sDMunit>> resins)
        {
            if (noiseFunction.NoiseModulationEnabled != "true")
            {
                return new ModulatedMaterialDistributionDictionary(DeriveUniformMaterialDistributionFrom(
                    noiseFunction.DistributionMap, trayMaterialsInfo, resins));

            }

            return new ModulatedMaterialDistributionDictionary(noiseFunction.NoiseModulationSteps
                .Select((step, index) =>
                {
                    var materialDistribution = DeriveUniformMaterialDistributionFrom(
                        step.distributionMap, trayMaterialsInfo, resins);
                    return new
                    {
                        Index = index,
                        MaterialDistribution = materialDistribution
                    };
                }).ToDictionary(step => (short)step.Index, step => step.MaterialDistribution));
        }

        /// <summary>
        /// The digital material from the map is appended to a new list, so the caller's resins stay
        /// unchanged between modulation steps.
        /// </summary>
        private MaterialDistributionDictionary
            DeriveUniformMaterialDistributionFrom(string distributionMap, TrayMaterialsInfo trayMaterialsInfo, List<List<sDMunit>> resins)
        {
            List<List<sDMunit>> newResins = new List<List<sDMunit>>(resins) {HandleDigitalMaterials(distributionMap, trayMaterialsInfo)};
            Dictionary<short, double> materialDistribution = DacSceneBuilder.GetResinDistributionDM(newResins);
            Common.LoggerWrapper.Logger.Instance.Info(string.Join(Environment.NewLine, materialDistribution.AsEnumerable()));

            return new MaterialDistributionDictionary(WithRoundedValues(materialDistribution));
        }

        /// <summary>
        /// Turns a distribution map into one unit per listed material, each carrying its ratio as
        /// frequency; materials A and B with ratios 0.7 and 0.3 give two units with those
        /// frequencies. Lookup order and failure match AddResin, and the ratio list must be at
        /// least as long as the material list.
        /// </summary>
        private List<sDMunit> HandleDigitalMaterials(string distributionMap, TrayMaterialsInfo info)
        {
            List<string> materials;
            List<double> ratios;
            Translation.GcToSlicerTranslator.DmStringToValues(distributionMap, out materials, out ratios);
            List<sDMunit> resin = new List<sDMunit>();
            int i = 0;
            foreach (var material in materials)
            {
                var resin_mat = info.Resins.ToList().Find(x => x.Name == material);
                if (resin_mat == null)
                {
                    resin_mat = info.SupportResins.ToList().Find(x => x.Name == material);
                    if (resin_mat == null)
                        throw new ArgumentNullException("Material cannot found.");
                }
                sDMunit mat = new sDMunit { MaterialId = (ushort)resin_mat.Id, Frequency = ratios[i++] };
                resin.Add(mat);
            }
            return resin;
        }

        /// <summary>
        /// Translates, encrypts and writes DAC JSON to a file, taking the model depth and bone
        /// length from the arguments when given and otherwise from the session. With no session
        /// builder it falls back to SaveSimpleDacJson with a zero bone length. A missing depth
        /// throws to the caller; other failures return false.
        /// </summary>
        public bool SaveDacJson(String input, String pathToSave, LongBoneData longBoneData, float? modelDepth)
        {
            //Checks if the argmuents are relevant
            if (!modelDepth.HasValue && !ModelDepth.HasValue)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Model Depth data is empty!");
                throw new Exception("Model Depth data cannot be empty!");
            }
            //A case there is a new json request but no new open session. In this case the system should use the saved data and the request input parameters.
            if (DacSceneBuilder == null)
            {
                Common.LoggerWrapper.Logger.Instance.Info("SaveDacJson got called with no session");
                return SaveSimpleDacJson(input, pathToSave, (modelDepth.HasValue ? modelDepth : ModelDepth).Value);
            }
            //Any other case.
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("De-serializing GC formatted json to translate.");
                Translation.GcDeserializer deserializer = new Translation.GcDeserializer(input);
                if (longBoneData == null && LongBoneData == null)
                {
                    Common.LoggerWrapper.Logger.Instance.Error("Long bone data is empty!");
                    throw new Exception("Long bone data cannot be empty!");
                }
                // The argument wins over the stored value: a null argument with a stored length of
                // 45 passes 45.
                float lengthToPass = (longBoneData != null ? longBoneData.Length : LongBoneData?.Length).Value;
                Translation.GcToSlicerTranslator translator = new Translation.GcToSlicerTranslator(lengthToPass, (modelDepth.HasValue ? modelDepth : ModelDepth).Value); 
                // An existing file is deleted before writing, so a later failure leaves no file at
                // that path.
                if (File.Exists(pathToSave)) File.Delete(pathToSave);
                Common.LoggerWrapper.Logger.Instance.Info("Json will be translated into: " + pathToSave);
                // Output is the "ENC-" prefix followed by the builder's encryption of the
                // translated text with KEY; Wait blocks until the write finishes and wraps its
                // failures in an AggregateException, which the general catch turns into false.
                var translate_encrypt = "ENC-" + DacSceneBuilder.Encrypt(translator.Translate(deserializer), KEY);
                translator.WriteToFile(translate_encrypt, pathToSave).Wait();
            }
            catch (IOException e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("I\\O exception while translating json" + e1.Message);
                return false;
            }
            catch (Exception e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while translating json" + e1.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sessionless variant: translates with bone length 0 and the given depth, and uses a
        /// temporary parameterless SceneBuilder only to encrypt the output in the same "ENC-" form.
        /// </summary>
        public bool SaveSimpleDacJson(String input, String pathToSave, float modelDepth)
        {
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("De-serializing GC formatted json to translate.");
                Translation.GcDeserializer deserializer = new Translation.GcDeserializer(input);
                Translation.GcToSlicerTranslator translator = new Translation.GcToSlicerTranslator(0, modelDepth);
                if (File.Exists(pathToSave)) File.Delete(pathToSave);
                Common.LoggerWrapper.Logger.Instance.Info("Json will be translated into: " + pathToSave);
                var taskHelper = new TaskHelper();
                using (var sceneBuilder = new SceneBuilder())
                {
                    var translate_encrypt = "ENC-" + sceneBuilder.Encrypt(translator.Translate(deserializer), KEY);
                    translator.WriteToFile(translate_encrypt, pathToSave).Wait();
                }
            }
            catch (IOException e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("I\\O exception while translating json" + e1.Message);
                return false;
            }
            catch (Exception e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while translating json" + e1.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the geometry code whether the first model is the jaw in a denture pair. Missing
        /// files or any exception yield TeethIsModel1, the same value used as the starting answer.
        /// </summary>
        public GingivaVsTeethResult IsGingivaOrTeeth(string stlLoc1, string stlLoc2)
        {
            var res = GingivaVsTeethResult.TeethIsModel1;
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Will figure out if the first given model is a teeth or a gingiva...");
                if (!File.Exists(stlLoc1) || !File.Exists(stlLoc2))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("The requested files not found. Stl loc: " + stlLoc1 + ", texture Loc: " + stlLoc2);
                    return res;
                }

                using (var sceneBuilder = new SceneBuilder())
                {
                    res = sceneBuilder.DoesJawIsFirstInDenture(stlLoc1, stlLoc2);
                }
            }
            catch (IOException e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("I\\O exception while running -is teeth up-" + e1.Message);
                return res;
            }
            catch (Exception e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while  running -is teeth up-" + e1.Message);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Applies the texture to each STL and returns the output paths in input order. Any missing
        /// STL or texture returns null, while an exception during texturing returns an empty list,
        /// since the list is assigned only after every file has been processed.
        /// </summary>
        public IEnumerable<string> TextureTheDenture(IEnumerable<string> stlLocs, string textureLoc)
        {
            List<string> denture_paths = new List<string>();
            try
            {
                Common.LoggerWrapper.Logger.Instance.Info("Texturing the gingivitis by given the stl and the texture file.");
                // A null stlLocs throws here and lands in the catch, giving an empty list rather
                // than null.
                if (stlLocs.Any(filePath => !File.Exists(filePath)) || !File.Exists(textureLoc))
                {
                    Common.LoggerWrapper.Logger.Instance.Error("The requested files not found. Stl loc: " + stlLocs + ", texture Loc: " + textureLoc);
                    return null;
                }

                using (var scene = new SceneBuilder())
                {
                    var taskStopWatch = new Stopwatch();
                    taskStopWatch.Start();
                    denture_paths = stlLocs.Select(stlLoc => scene.TextureTheDenture(stlLoc, textureLoc)).ToList();
                    taskStopWatch.Stop();
                    Common.LoggerWrapper.Logger.Instance.Info("Time for Denture texture operation is: " + (taskStopWatch.ElapsedMilliseconds / 1000) + " seconds");
                }
            }
            catch (IOException e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("I\\O exception while texturing the gingivitis" + e1.Message);
            }
            catch (Exception e1)
            {
                Common.LoggerWrapper.Logger.Instance.Error("Exception while texturing the gingivitis" + e1.Message);
            }
            return denture_paths;
        }

        /// <summary>
        /// Generates support visualization through the Katana builder. A non-Katana tray throws
        /// before the try; a tray marked invalid once loaded returns false, as does cancellation,
        /// and other failures go to the error helper with the result left false.
        /// </summary>
        public bool VisualizeSupport(TaskHelper taskHelper, VectorSupportRequest inputParams)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            taskHelper.NumProgressSteps = 2;
            var ans = false;
            if (inputParams.TrayDescription.UserPreferences.slicerID != eSlicerType.Katana)
            {
                throw new Exception("VisualizeSupport is supported for Katana only");
            }
            Common.LoggerWrapper.Logger.Instance.Info("Starting to call support visualization.");
            try
            {
                using (var sceneBuilder = new SceneBuilder(inputParams.TrayDescription, taskHelper, true))
                {                   
                    if(inputParams.TrayDescription.Invalid)
                    {
                        Common.LoggerWrapper.Logger.Instance.Error("VisualizeSupport was canceled: cannot load the tray");
                        return false;
                    }
                    ans = sceneBuilder.VectorSupportAsync(taskHelper, inputParams).Result;
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Fatal("VisualizeSupport was canceled: " + ae);
                    return false;
                }
                PJServiceErrorHelper.HandleException(ae, "VisualizeSupport");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Fatal("VisualizeSupport failed, see PolyJet Service logs for more details");
                PJServiceErrorHelper.HandleException(e, "VisualizeSupport");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return ans;
        }

        /// <summary>
        /// Builds a print-on-object result through the Katana builder; an invalid tray or
        /// cancellation returns null, while a handled error returns the empty result created at the
        /// start.
        /// </summary>
        public PrintOnObjectResult CreatePrintOnObject(TaskHelper taskHelper, PrintOnObjectRequest request)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();

            var result = new PrintOnObjectResult();
            Common.LoggerWrapper.Logger.Instance.Info("Starting to call CreatePrintOnObject.");
            try
            {
                using (var sceneBuilder = new SceneBuilder(request.TrayDescription, taskHelper, true))
                {
                    if (request.TrayDescription.Invalid)
                    {
                        Common.LoggerWrapper.Logger.Instance.Error("CreatePrintOnObject was canceled: cannot load the tray");
                        return null;
                    }
                    result = sceneBuilder.CreatePrintOnObject(taskHelper, request).Result;
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Fatal("CreatePrintOnObject was canceled: " + ae);
                    return null;
                }
                PJServiceErrorHelper.HandleException(ae, "CreatePrintOnObject");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Fatal("CreatePrintOnObject failed, see PolyJet Service logs for more details");
                PJServiceErrorHelper.HandleException(e, "CreatePrintOnObject");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();

            return result;
        }

        /// <summary>
        /// Same flow as CreatePrintOnObject except that an invalid tray or cancellation returns the
        /// empty result instead of null, and two progress steps are declared.
        /// </summary>
        public PrintOnJigResult CreatePrintOnJig(TaskHelper taskHelper, PrintOnJigRequest request)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            taskHelper.NumProgressSteps = 2;
            var result = new PrintOnJigResult();
            Common.LoggerWrapper.Logger.Instance.Info("Starting to call CreatePrintOnJig.");
            try
            {
                using (var sceneBuilder = new SceneBuilder(request.TrayDescription, taskHelper, true))
                {
                    if (request.TrayDescription.Invalid)
                    {
                        Common.LoggerWrapper.Logger.Instance.Error("CreatePrintOnJig was canceled: cannot load the tray");
                        return result;
                    }
                    result = sceneBuilder.CreatePrintOnJig(taskHelper, request).Result;
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Fatal("CreatePrintOnJig was canceled: " + ae);
                    return result;
                }
                PJServiceErrorHelper.HandleException(ae, "CreatePrintOnJig");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                Common.LoggerWrapper.Logger.Instance.Fatal("CreatePrintOnJig failed, see PolyJet Service logs for more details");
                PJServiceErrorHelper.HandleException(e, "CreatePrintOnJig");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();

            return result;
        }

        /// <summary>
        /// Polls once a second for up to 300 seconds for a process with the assembly map name and
        /// returns true as soon as one exists, including one that was already running; false after
        /// the deadline.
        /// </summary>
        private bool WaitForAMProcess()
        {
            var endTime = DateTime.Now.AddMilliseconds(300 * 1000);
            const string amProcessName = "JobManager.AssemblyMap";
            while (DateTime.Now < endTime)
            {
                var processes = Process.GetProcessesByName(amProcessName);
                if (processes.Length != 0)
                {
                    return true;
                }
                Thread.Sleep(1000);
            }
            return false;
        }

        /// <summary>
        /// Reports which print modes the tray and the printer allow and which used materials are
        /// not loaded on the printer. When the printer reports no loaded resins or supports, the
        /// gender defaults stand in for them. Illegal names are mapped to display names; a failure,
        /// such as a tray with no support material, returns null after the error helper.
        /// </summary>
        public AvailablePrintMode GetAvailablePrintModes(TrayDescription trayDescription)
        {
            IEnumerable<int> printerAvailablePrintModes = null;
            AvailablePrintMode result = null;
            Common.LoggerWrapper.Logger.Instance.StampStart();
            try
            {
                var printerGender = SceneBuilder.GetGender(trayDescription.PrinterDescription.GenderName);

                var usedMaterialsInTray = trayDescription.UsedMaterials.ToList();
                var usedSupportMaterialsInTray = trayDescription.UsedSupportMaterials.ToList();

                Common.LoggerWrapper.Logger.Instance.Info("Used resins: {0} . Used support: {1}",
                    string.Join(", ", usedMaterialsInTray.ToArray()),
                    string.Join(", ", usedSupportMaterialsInTray.ToArray()));

                // Only the first used support is considered; ElementAt(0) throws on an empty list.
                var trayAvailablePrintModes = SceneBuilder.GetTrayAvailablePrintingModes(trayDescription,
                    usedMaterialsInTray, usedSupportMaterialsInTray.ElementAt(0));

                var loadedResinNames = trayDescription.PrinterDescription.LoadedMaterials.Count < 1 ? printerGender.DefaultMaterialNames : trayDescription.PrinterDescription.LoadedMaterials;
                var loadedSupportNames = trayDescription.PrinterDescription.LoadedSupports.Count < 1 ? printerGender.DefaultSupportNames : trayDescription.PrinterDescription.LoadedSupports;


                // Printer modes depend on how many distinct resins are loaded; loaded A, A, B
                // counts as 2.
                printerAvailablePrintModes = SceneBuilder.GetPrinterAvailablePrintModes(printerGender, loadedResinNames.Distinct().Count());

                // Set difference by name: used A and B against loaded A and C leaves B.
                var illegalMaterials = usedMaterialsInTray.Except(loadedResinNames);
                var illegalSupportIds = usedSupportMaterialsInTray.Except(loadedSupportNames);

                var illegalSupportMaterialsNames = printerGender.Supports.Where(x => illegalSupportIds.Contains(x.Value.Name))
                    .Select(x => x.Value.DisplayName);

                // Support-type resins are skipped here since supports are reported through the
                // support list.
                var illegalResinMaterialsNames = printerGender.Resins.Where(x => !x.Value.IsSupport && illegalMaterials.Contains(x.Value.Name))
                    .Select(x => x.Value.DisplayName);

                result = new AvailablePrintMode(trayAvailablePrintModes,
                    printerAvailablePrintModes,
                    illegalResinMaterialsNames, illegalSupportMaterialsNames);
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "GetAvailablePrintModes");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return result;
        }

        /// <summary>
        /// Returns the tray's material information, looked up first through
        /// TrayMaterialsInfo.TryGetInfo. On a miss the tray's material and support lists are
        /// checked against the printer gender and replaced when invalid, then the info, colour
        /// transformations and print-mode map are built and stored with AddInfo; the tray's
        /// LoadedMaterials are changed in place on that path. An unknown gender returns null.
        /// </summary>
        public TrayMaterialsInfo GetMaterialsInfo(TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();

            TrayMaterialsInfo trayMaterialsInfo = null;
            try
            {
                var printerGender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == trayDescription.PrinterDescription.GenderName);
                if (printerGender != null)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("Gender: {0}", printerGender.PrinterName);

                    if (!TrayMaterialsInfo.TryGetInfo(trayDescription, out trayMaterialsInfo))
                    {
                        var printerSupports = printerGender.Supports.Select(sup => sup.Value.Name);
                        var printerResins = printerGender.Resins.Select(resin => resin.Value.Name);

                        bool materialsValid = TrayMaterialsAreValid(trayDescription, printerResins);
                        bool supportsValid = TraySupportIsValid(trayDescription, printerSupports);

                        if (!materialsValid)
                        {
                            var loadedMaterials = trayDescription.PrinterDescription.LoadedMaterials;
                            // Fallback order for invalid tray materials: the printer's loaded
                            // materials, de-duplicated, if there are any and all are known to the
                            // gender; otherwise the gender defaults.
                            if (loadedMaterials.Count() > 0 && IsContainsAll(printerResins, loadedMaterials))
                            {
                                var loadedResinNames = loadedMaterials.Distinct().ToList();
                                Common.LoggerWrapper.Logger.Instance.Info("Will use printer loaded materials: {0}",
                                    string.Join(", ", loadedResinNames));
                                trayDescription.LoadedMaterials.TrayMaterials = loadedResinNames;
                            }
                            else
                            {
                                Common.LoggerWrapper.Logger.Instance.Info("Will use printer default materials: {0}",
                                    string.Join(", ", printerGender.DefaultMaterialNames));
                                trayDescription.LoadedMaterials.TrayMaterials = printerGender.DefaultMaterialNames;
                            }
                        }
                        else
                        {
                            Common.LoggerWrapper.Logger.Instance.Info("All materials valid: {0}",
                                string.Join(", ", trayDescription.LoadedMaterials.TrayMaterials));
                        }

                        if (!supportsValid)
                        {
                            var loadedSupportMaterials = trayDescription.PrinterDescription.LoadedSupports;
                            if (loadedSupportMaterials.Count() > 0 && IsContainsAll(printerSupports, loadedSupportMaterials))
                            {
                                var supportMaterialName = loadedSupportMaterials.Distinct().ToList();
                                Common.LoggerWrapper.Logger.Instance.Info("Will use printer loaded support: {0}", string.Join(", ", supportMaterialName));
                                trayDescription.LoadedMaterials.TraySupports = supportMaterialName;
                            }
                            else
                            {
                                Common.LoggerWrapper.Logger.Instance.Info("Will use printer default support: {0}",
                                    string.Join(", ", printerGender.DefaultSupportNames));
                                trayDescription.LoadedMaterials.TraySupports = printerGender.DefaultSupportNames;
                            }
                        }
                        else
                        {
                            Common.LoggerWrapper.Logger.Instance.Info("All support materials is valid: {0}",
                                string.Join(", ", trayDescription.LoadedMaterials.TraySupports));
                        }

                        // Support-type resins are removed from the model materials first, so the
                        // step below can add back only the one tied to the loaded support.
                        printerGender.Resins.Values.ForEach(resin =>
                        {
                            if (resin.IsSupport)
                            {
                                trayDescription.LoadedMaterials.TrayMaterials.Remove(resin.Name);
                            }
                        });

                        if (trayDescription.AddSupportAsModelMaterial)
                        {
                            // Uses the first tray support; First throws if the list is empty or
                            // the name is not among the gender's supports. Example: with support
                            // S1 whose id is the RefSupportId of resin X, X is appended to the
                            // tray materials.
                            var loadedSupportName = trayDescription.LoadedMaterials.TraySupports.First();
                            var loadedSupport = printerGender.Supports.Values.First(support => support.Name == loadedSupportName);
                            var supportModelMaterial = printerGender.Resins.Values.FirstOrDefault(resin => resin.IsSupport && resin.RefSupportId == loadedSupport.Id);
                            if (supportModelMaterial != null)
                            {
                                trayDescription.LoadedMaterials.TrayMaterials.Add(supportModelMaterial.Name);
                            }
                        }

                        trayMaterialsInfo = SceneCLR.SceneDalBridge.GetTrayMaterialsInfo(printerGender, trayDescription.LoadedMaterials
                            , trayDescription.isAgilusConfiguration);

                        var resinIds = trayMaterialsInfo.Resins.Select(x => x.Id);
                        var colorPickerTransformationId = trayDescription.LoadedMaterials.ColorPickerTransformationUniqueId;
                        var transparencyTransformationId = trayDescription.LoadedMaterials.TransparencyTransformationUniqueId;
                        var machineId = printerGender.MachineId;
                        trayMaterialsInfo.Transformations = TransformationManagerWrapper.GetAllAvailableTransformations(resinIds, colorPickerTransformationId,
                            colorPickerTransformationId, transparencyTransformationId, machineId);
                        trayMaterialsInfo.IsColorProfilingEnabled = TransformationManagerWrapper.IsColorProfilingEnabled(trayMaterialsInfo.Transformations.DefaultTransformationUniqueIdForColorPicker, resinIds);
                        trayMaterialsInfo.PrinterAvailablePrintModes = printerGender.PrintModesParameters;
                        trayMaterialsInfo.PrintModesForMaterialMap = SceneCLR.SceneDalBridge.GetPrintModesForMaterialMap(trayMaterialsInfo, machineId);

                        TrayMaterialsInfo.AddInfo(trayDescription, trayMaterialsInfo);
                    }

                    List<PrintMode> currentPrintModes;
                    // Applied on every call, hit or miss; the stored info is cloned before its
                    // print modes are replaced, so the stored copy keeps the gender's own list.
                    if (OverridePrintModeParameters(trayDescription, printerGender, out currentPrintModes))
                    {
                        trayMaterialsInfo = TrayMaterialsInfo.Clone(trayMaterialsInfo);
                        trayMaterialsInfo.PrinterAvailablePrintModes = currentPrintModes;
                    }
                }
            }
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "GetMaterialsInfo");
            }

            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return trayMaterialsInfo;
        }

        /// <summary>
        /// Builds, per requested printer model, the print modes, the model and support materials
        /// that can be assigned to a model, and the printer dependencies. Unknown models are
        /// skipped with a warning; dependencies that cannot be read are left null. A null or empty
        /// model list throws before anything is built.
        /// </summary>
        public Cad2PrintParamsByPrinterDict GetCad2PrintPrinterParamsByModel(string[] printerModels)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            if (printerModels == null || printerModels.Length == 0)
            {
                throw new ArgumentException("No printers received for GetC2PAppParamOptions request");
            }


            var printerOptionsByPrinterModel = new Cad2PrintParamsByPrinterDict();
            foreach (var printerModel in printerModels)
            {
                var printerGender = SceneBuilder.GetGender(printerModel);
                if (printerGender == null)
                {
                    Common.LoggerWrapper.Logger.Instance.Warn("No gender found for printer: " + printerModel);
                    continue;
                }

                var printerSupportMaterials = printerGender.Supports
                    .Where(support => support.Value.CanAssignToModel)
                    .Select(support => new Cad2PrintSupport(support.Value.Id, support.Value.Name, support.Value.DisplayName, support.Value.ResinColor))
                    .ToList();

                var printerModelMaterials = printerGender.Resins
                    .Where(resin => resin.Value.CanAssignToModel)
                    .Select(resin => new Cad2PrintMaterial(resin.Value.Id, resin.Value.Name, resin.Value.DisplayName, resin.Value.ResinColor))
                    .ToList();

                var printerPrintModes = printerGender.PrintModesParameters
                    .Select(printModel => new Cad2PrintPrintModeData(printModel.Name, printModel.Id))
                    .ToList();

                PrinterDependences dependences = null;
                try
                {
                    dependences = SceneBuilder.GetPrinterDependencies(printerGender);
                }
                catch(Exception ex)
                {
                    Common.LoggerWrapper.Logger.Instance.Warn($"Failed to get printer {printerModel} dependencies.\n{ex}");
                }
                // Indexer assignment, so a model listed twice is rebuilt and overwritten.
                printerOptionsByPrinterModel.PrinterOptionsByPrinterModel[printerModel] = new Cad2PrintPrinterParams
                {
                    AvailablePrintModes = printerPrintModes,
                    AvailableSupportMaterials = printerSupportMaterials,
                    AvailableModelMaterials = printerModelMaterials,
                    Dependencies = dependences
                };
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();



            return printerOptionsByPrinterModel;
        }

        /// <summary>
        /// Reads print modes for the tray from a merged printer database when one is created,
        /// returning true; otherwise returns false. The predicate handed to the merge reports
        /// whether the tray's custom values carry a non-empty print-mode table. On false the out
        /// list is a new list of the gender's modes or null, and the caller ignores it.
        /// </summary>
        private bool OverridePrintModeParameters(TrayDescription trayDescription, Gender targetGender,
            out List<PrintMode> currentPrintModes)
        {
            currentPrintModes = null;

            if (trayDescription == null || targetGender == null)
            {
                return false;
            }

            currentPrintModes = targetGender.PrintModesParameters != null
                ? targetGender.PrintModesParameters.ToList()
                : null;

            var newDatabasePath = SceneBuilder.CreatePrinterDatabaseAndMergeCustomValues(trayDescription.PrinterDescription,
                () => NeedToConnectWithAMModifiedCutSettingsTable(trayDescription.PrinterDescription));

            if (!string.IsNullOrEmpty(newDatabasePath))
            {
                using (CDbClr DbClrInst = new CDbClr(newDatabasePath))
                {
                    var printModes = new List<PrintMode>();
                    DbClrInst.GetPrintMode(targetGender.MachineId, printModes);

                    currentPrintModes = printModes;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Valid only when the tray lists at least one material and every distinct name is offered
        /// by the printer. The error is logged only for a non-null list; an empty or null list is
        /// logged as empty and treated as invalid.
        /// </summary>
        private bool TrayMaterialsAreValid(TrayDescription trayDescription, IEnumerable<string> printerAvailableResinNames)
        {
            var allResinsValid = IsContainsAll(printerAvailableResinNames, trayDescription.LoadedMaterials.TrayMaterials);
            if (!allResinsValid && trayDescription.LoadedMaterials.TrayMaterials != null)
            {
                Common.LoggerWrapper.Logger.Instance.Error("One of the tray materials is invalid: {0}",
                    string.Join(" ", trayDescription.LoadedMaterials.TrayMaterials));
            }

            if (trayDescription.LoadedMaterials.TrayMaterials == null || trayDescription.LoadedMaterials.TrayMaterials.Count == 0)
            {
                Common.LoggerWrapper.Logger.Instance.Info("Got empty materials list");
                allResinsValid = false;
            }

            return allResinsValid;
        }

        /// <summary>
        /// Support counterpart of TrayMaterialsAreValid with the same rules.
        /// </summary>
        private bool TraySupportIsValid(TrayDescription trayDescription, IEnumerable<string> printerAvailableSupportNames)
        {
            var allSupportsValid = IsContainsAll(printerAvailableSupportNames, trayDescription.LoadedMaterials.TraySupports);

            if (!allSupportsValid && trayDescription.LoadedMaterials.TraySupports != null)
            {
                Common.LoggerWrapper.Logger.Instance.Error("One of the tray materials is invalid: {0}",
                    string.Join(" ", trayDescription.LoadedMaterials.TraySupports));
            }

            if (trayDescription.LoadedMaterials.TraySupports == null || trayDescription.LoadedMaterials.TraySupports.Count == 0)
            {
                Common.LoggerWrapper.Logger.Instance.Info("Got empty support list");
                allSupportsValid = false;
            }

            return allSupportsValid;
        }

        /// <summary>
        /// True when every distinct name to check appears among the available names. Intersect
        /// yields the distinct common names, so comparing counts works: available A, B, C against
        /// A, A, B gives 2 = 2 and true; against A and D gives 1 ≠ 2 and false. An empty list gives
        /// 0 = 0 and true, and null gives false.
        /// </summary>
        private bool IsContainsAll(IEnumerable<string> availableMaterialNames, IEnumerable<string> materialsToCheck)
        {
            if (materialsToCheck == null)
            {
                return false;
            }
            materialsToCheck = materialsToCheck.Distinct();
            return availableMaterialNames.Intersect(materialsToCheck).Count() == materialsToCheck.Count();
        }

        /// <summary>
        /// Estimates when needed and then packs the tray. Estimation is skipped only when
        /// DoEstimation is explicitly false; otherwise an estimate already on the tray is reused if
        /// it has entries, and a new one is computed and stored otherwise. The packed file path
        /// from PackAsync is written back to the tray.
        /// </summary>
        private void EstimateAndExport(TrayDescription trayDescription, SceneBuilder sceneBuilder, TaskHelper taskHelper)
        {
            var packRequest = trayDescription.PackParams;
            var estimationIsRequired = packRequest.DoEstimation == null || packRequest.DoEstimation == true;
            var printerGender = SceneBuilder.Genders.FirstOrDefault(x => x.PrinterName == trayDescription.PrinterDescription.GenderName);
            IEnumerable<PrintModeEstimations> estimations = null;
            if (estimationIsRequired)
            {
                if (trayDescription.Estimate == null || trayDescription.Estimate.PrintModeEstimations == null || trayDescription.Estimate.PrintModeEstimations.Count() == 0)
                {
                    estimations = sceneBuilder.EstimateAsync(printerGender, taskHelper).Result;
                    // The copy is taken before Estimate is replaced and is attached to the new
                    // estimate as its tray description.
                    var trayCopyForCache = trayDescription.ShallowCopyForEstimationCache();
                    trayDescription.Estimate = new EstimateResult(estimations, trayDescription, printerGender);
                    trayDescription.Estimate.TrayDescription = trayCopyForCache;
                }
                else
                {
                    estimations = trayDescription.Estimate.PrintModeEstimations;
                }
            }
            var apiServiceVersion = GetApiServiceVersion();
            var slicer = trayDescription.UserPreferences.slicerID;

            // When estimation was skipped, null estimations are passed to the pack.
            var packAsyncResult = sceneBuilder.PackAsync(apiServiceVersion, trayDescription.PackParams, estimations, trayDescription.UserPreferences, taskHelper, slicer);
            trayDescription.PackedFilePath = packAsyncResult.Result;
        }

        /// <summary>
        /// Runs validation and writes its outcome into the tray. A null validation result counts as
        /// success and leaves the dead-zone span unchanged. On failure, each item's code becomes
        /// invalid reasons: a defined enum value is stored by name, while an undefined value, such
        /// as several flags combined, is split into UnableToMove when any of the four lowest bits
        /// is set, plus BrickWallOverlay and InsufficientSpaceTooth when their flags are present.
        /// </summary>
        private void ValidateTray(TrayDescription trayDescription, SceneBuilder sceneBuilder, TaskHelper taskHelper)
        {
            var returnVal = eErrorCode.Success;
            var validations = sceneBuilder.ValidateTrayAsync(taskHelper);
            IReadOnlyDictionary<string, eValidationErrorCode> errors = null;
            if (validations.Result != null)
            {
                returnVal = validations.Result.Item1;
                errors = validations.Result.Item2;
                trayDescription.DeadZoneSpan = validations.Result.Item3;
            }
            if (returnVal == eErrorCode.Failure)
            {
                foreach (var validation in errors.ToList())
                {

                    if (!Enum.IsDefined(typeof(eValidationErrorCode), validation.Value))
                    {
                        // 15 is the mask 0b1111, so any of the bit values 1, 2, 4 or 8 inside a
                        // combined code maps to UnableToMove.
                        if ((15 & (int)validation.Value) > 0)
                        {
                            trayDescription.SetInvalid(validation.Key, eValidationErrorCode.UnableToMove.ToString());
                        }
                        if ((validation.Value & eValidationErrorCode.BrickWallOverlay) == eValidationErrorCode.BrickWallOverlay)
                        {
                            trayDescription.SetInvalid(validation.Key, eValidationErrorCode.BrickWallOverlay.ToString());
                        }
                        if ((validation.Value & eValidationErrorCode.InsufficientSpaceTooth) == eValidationErrorCode.InsufficientSpaceTooth)
                        {
                            trayDescription.SetInvalid(validation.Key, eValidationErrorCode.InsufficientSpaceTooth.ToString());
                        }

                    }
                    else
                    {
                        trayDescription.SetInvalid(validation.Key, validation.Value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Dental-aesthetic variant of ValidateTray: stores each failing code by its enum string
        /// without splitting combined flags, leaves the dead-zone span alone, and returns the
        /// overall code.
        /// </summary>
        private eErrorCode ValidateDentalAesthetic(TrayDescription trayDescription, SceneBuilder sceneBuilder, TaskHelper taskHelper)
        {
            var returnVal = eErrorCode.Success;
            var validationsDA = sceneBuilder.ValidateDentalAestheticAsync(taskHelper);
            IReadOnlyDictionary<string, eValidationErrorCode> errors = null;
            if (validationsDA.Result != null)
            {
                returnVal = validationsDA.Result.Item1;
                errors = validationsDA.Result.Item2;
            }
            if (returnVal == eErrorCode.Failure)
            {
                foreach (var validation in errors.ToList())
                {
                    trayDescription.SetInvalid(validation.Key, validation.Value.ToString());
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Returns the name of the method that called it: NoInlining keeps this method as frame 0,
        /// so frame 1 is the caller, e.g. "OpenSession" when called there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetCurrentMethod()
        {
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }
        /// <summary>
        /// Key string passed to Encrypt by SaveDacJson and SaveSimpleDacJson.
        /// </summary>
        private const String KEY = "<ENCRYPTION_KEY>";
        /// <summary>
        /// Returns the id of the first non-bridged tooth shell whose box contains the point, or an
        /// empty string when none does. Each shell's value holds two corners, index 0 the minimum
        /// and index 1 the maximum, and the bounds are inclusive: with box (0,0,0)–(2,2,2), the
        /// point (1,2,0.5) matches.
        /// </summary>
        private string GetToothShell(Vector3 cen, TrayDentureAssembly denture)
        {
            string id = "";
            foreach (var ts in denture.TeethShells)
            {
                if (!denture.TeethShellsIsBridged[ts.Key]) {
                    if (cen.X >= ts.Value[0].X && cen.X <= ts.Value[1].X &&
                    cen.Y >= ts.Value[0].Y && cen.Y <= ts.Value[1].Y &&
                    cen.Z >= ts.Value[0].Z && cen.Z <= ts.Value[1].Z)
                    {
                        id = ts.Key;
                        break;
                    }
                }
            }
            return id;
        }
        /// <summary>
        /// Classifies the teeth of each denture: renders every assembly scene to 640×640 images in
        /// a fresh temp folder, has the ML classifier read them, maps each 2D hit back to a 3D
        /// point on the denture mesh and then into shell space, and assigns it to the tooth shell
        /// whose box contains it. Shells still unclassified get default entries. Exceptions inside
        /// the try are written to the console and the list built so far is returned.
        /// </summary>
        private List<DentureClassification> TeethClassification(TaskHelper taskHelper, SceneBuilder sceneBuilder, string file_prefix, List<TrayDentureAssembly> dentures)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            // The folder is emptied and recreated on every call, so images from earlier runs
            // cannot reach the classifier; only files are deleted, so a subfolder would make
            // Directory.Delete throw, outside the try.
            var path = System.IO.Path.GetTempPath() + "/DentalClassification/";
            //cleanup files
            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path).ToArray())
                {
                    File.Delete(file);
                }
                Directory.Delete(path);
            }
            Directory.CreateDirectory(path);
            var dentureClassification = new List<DentureClassification>();
            try
            {
                int WIDTH = 640;
                int HEIGHT = 640;
                var viewer = new CanonicalViewer(WIDTH, HEIGHT, false);
                List<Assimp.Scene> scenes = new List<Assimp.Scene>();

                foreach (var denture in dentures)
                {
                    scenes.Add(denture.AssemblyScene);
                }
                // Render returns one matrix per scene in scene order; the denture_num index below
                // pairs each classifier result with the denture at the same position.
                List<Matrix4> transformMatrix = viewer.Render(scenes, path, file_prefix);
                //Get the number of images:
                var number = Directory.EnumerateFiles(path).Count();
                Console.WriteLine("Render images: " + number + " created.");

                var mlClassifications = sceneBuilder.Teeth_Classification_ML(path, file_prefix, dentures.Count, WIDTH, HEIGHT);
                var image2Dto3D = new From2Dto3D(WIDTH, HEIGHT);
                int denture_num = 0;
                foreach (var mlClassification in mlClassifications)
                {
                    Dictionary<String, ToothClassification> toothShellsClassificationDic = new Dictionary<string, ToothClassification>();//store tooth_shell to its classification
                    // Only the first mesh of each scene is used to map image points into 3D.
                    Assimp.Mesh mesh = scenes[denture_num].Meshes[0];
                    Vector3[] triangles = From2Dto3D.GetMeshTriangles(ref mesh);
                    Matrix4 assembleMatrix = transformMatrix[denture_num];
                    float[][] shellTransformMatrix = dentures[denture_num].TransformToShells;
                    Matrix4 TransformToShell = new Matrix4(shellTransformMatrix[0][0], shellTransformMatrix[0][1], shellTransformMatrix[0][2], shellTransformMatrix[0][3],
                        shellTransformMatrix[1][0], shellTransformMatrix[1][1], shellTransformMatrix[1][2], shellTransformMatrix[1][3],
                        shellTransformMatrix[2][0], shellTransformMatrix[2][1], shellTransformMatrix[2][2], shellTransformMatrix[2][3],
                        shellTransformMatrix[3][0], shellTransformMatrix[3][1], shellTransformMatrix[3][2], shellTransformMatrix[3][3]);
                    Console.WriteLine("ML Classification results for denture# " + denture_num);
                    var num = mlClassification.Classifications.Count;
                    Console.WriteLine(num + " classifications have been found by ML process.");
                    
                    foreach (var classification in mlClassification.Classifications)
                    {
                        var local_point = image2Dto3D.FromImageToMesh((uint)classification.LocalCenter.X,
                            (uint)classification.LocalCenter.Y, triangles, assembleMatrix);
                        // Applies the top three rows of the shell transform to (x, y, z, 1) as a
                        // row-major affine transform; with an identity matrix whose [0][3] is 5,
                        // the point (1,2,3) becomes (6,2,3).
                        float dx = shellTransformMatrix[0][0] * local_point.X + shellTransformMatrix[0][1] * local_point.Y +
                            shellTransformMatrix[0][2] * local_point.Z + shellTransformMatrix[0][3];
                        float dy = shellTransformMatrix[1][0] * local_point.X + shellTransformMatrix[1][1] * local_point.Y +
                            shellTransformMatrix[1][2] * local_point.Z + shellTransformMatrix[1][3];
                        float dz = shellTransformMatrix[2][0] * local_point.X + shellTransformMatrix[2][1]
                            * local_point.Y + shellTransformMatrix[2][2] * local_point.Z + shellTransformMatrix[2][3];

                        classification.LocalCenter = new Vector3(dx, dy, dz);
                        classification.ShellId = GetToothShell(classification.LocalCenter, dentures[denture_num]);

                        var shellId = classification.ShellId;
                        // Points that fall in no shell, or only in bridged shells, are dropped.
                        if (shellId == "")
                            continue;

                        // The first classification per shell is kept; a later one replaces it only
                        // when the stored class is None and the new one is not.
                        if (!toothShellsClassificationDic.ContainsKey(shellId))
                        {
                            toothShellsClassificationDic[shellId] = classification;
                            continue;
                        }

                        if (toothShellsClassificationDic.ContainsKey(shellId) &&
                           (toothShellsClassificationDic[shellId].ClassName == ToothClassName.None &&
                            classification.ClassName != ToothClassName.None))
                            toothShellsClassificationDic[shellId] = classification;
                    }

                    var denture_name = dentures[denture_num].Name;
                    DentureClassification dentureResult = new DentureClassification();
                    dentureResult.Name = denture_name;
                    dentureResult.Classifications = toothShellsClassificationDic.Values.ToList();
                    Console.WriteLine("Result for denture " + denture_name + ": " + dentureResult.Classifications.Count + " classified tooth shells.");
                    // Gap filling runs only when some shells lack entries; then every bridged
                    // shell gets a placeholder with an empty centre and −1, and every other shell
                    // without a hit gets the default classification.
                    if (dentureResult.Classifications.Count < dentures[denture_num].TeethShells.Count)
                    {
                        
                        foreach (var key in dentures[denture_num].TeethShells.Keys)
                        {

                            //If the tooth shell was bridged with another, no classification is needed since the main one already has it.
                            if (dentures[denture_num].TeethShellsIsBridged[key])
                                    dentureResult.Classifications.Add(new ToothClassification(key, default(Vector3), -1));

                            //For the moment tooth_shell which we did not find any bite,
                            // we say it is an Molar in default.
                            else if (!toothShellsClassificationDic.ContainsKey(key))
                            {
                                Console.WriteLine(key + " tooth shell failed in ML classification; will be set with default type (Molar).");
                                dentureResult.Classifications.Add(new ToothClassification(key));
                            }
                        }
                    }
                    dentureClassification.Add(dentureResult);
                    denture_num++;
                }
            }
            catch (Exception e3)
            {
                Console.WriteLine(e3.Message);
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();

            return dentureClassification;
        }

        /// <summary>
        /// Public entry: pairs the classification list with the tray, which ClassifyTeeth may have
        /// marked invalid.
        /// </summary>
        public DentureClassificationResult TeethClassification(TaskHelper taskHelper, TrayDescription trayDescription)
        {
            return new DentureClassificationResult(ClassifyTeeth(taskHelper, trayDescription), trayDescription);
        }
        /// <summary>
        /// Loads the tray into a Katana builder, refuses trays invalid for lack of tooth space by
        /// returning null, extracts the denture scenes and their invalid items, marks those items
        /// on the tray, and classifies with the image prefix "Denture". Cancellation returns null,
        /// as does a handled error.
        /// </summary>
        public List<DentureClassification> ClassifyTeeth(TaskHelper taskHelper, TrayDescription trayDescription)
        {
            Common.LoggerWrapper.Logger.Instance.StampStart();
            List<DentureClassification> ans = null;
            taskHelper.NumProgressSteps = 3;
            try
            {
                using (var sceneBuilder = new SceneBuilder(trayDescription, taskHelper, true))
                {                    
                    if (trayDescription.Invalid)
                    {
                        if (trayDescription.TrayItems.Any(trayItem => trayItem.InvalidReasons.Contains(eValidationErrorCode.InsufficientSpaceTooth.ToString())))
                        {
                            return null;
                        }
                    }
                    IReadOnlyDictionary<String, eValidationErrorCode> invalidMap;
                    var dentures = sceneBuilder.GetSceneForRendering(out invalidMap);
                    Common.LoggerWrapper.Logger.Instance.Info("PolyjetService::TeethClassification:  The scene has been converted successfully.");
                    foreach (var validation in invalidMap.ToList())
                    {
                        trayDescription.SetInvalid(validation.Key, validation.Value.ToString());
                    }
                    ans = TeethClassification(taskHelper, sceneBuilder, "Denture", dentures);
                }
            }
            catch (AggregateException ae)
            {
                if (ae.InnerException is TaskCanceledException)
                {
                    Common.LoggerWrapper.Logger.Instance.Info("TeethClassification was canceled: " + ae);
                    return null;
                }
                PJServiceErrorHelper.HandleException(ae, "ClassifyTeeth");
            }
            // ReSharper disable once RedundantCatchClause
            catch (Exception e)
            {
                PJServiceErrorHelper.HandleException(e, "ClassifyTeeth");
            }
            Common.LoggerWrapper.Logger.Instance.StampEnd();
            return ans;
        }

        /// <summary>
        /// True only when the printer custom values contain a table named by MachinePrintModesTable
        /// with at least one row; null custom values give false.
        /// </summary>
        internal static bool NeedToConnectWithAMModifiedCutSettingsTable(PrinterDescription printerDescription)
        {
            if (printerDescription.PrinterCustomValues != null)
            {
                return printerDescription.PrinterCustomValues.Any(table => table.TableName == MachinePrintModesTable && table.KeyValuePerRow.Any());
            }
            return false;
        }
    }
}
