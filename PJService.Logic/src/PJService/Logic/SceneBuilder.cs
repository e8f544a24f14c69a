/*
 * Wraps a native scene bridge so the service can build a print tray from a tray description and
 * then run placement, estimation, validation, repair, slicing, packing and import on it. A static
 * constructor first loads printer genders, enum descriptions, a tray weight limit and a GPU
 * capability check, and every instance shares them. Each instance may copy a default material
 * database into a per-user temp folder, with the printer's custom values merged in. It then opens
 * a SceneBridge on that path and builds the scene synchronously in its constructor. Each public
 * async method runs the matching scene work on a thread-pool task and checks a cancellation token
 * before or after it. Packing depends on the tray id and print mode that a successful build
 * records, and Dispose releases the bridge.
 */
using Common.Data.Enums;
using Common.Data.Helpers.Database;
using Common.LoggerWrapper;
using Common.Shared;
using PJService.Data;
using PJService.Data.Cad2Print;
using PJService.Data.Estimations;
using PJService.Data.Materials;
using PJService.Data.Messages;
using PJService.Data.Nodes;
using PJService.Data.Printers;
using PJService.Utils;
using SceneCLR;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using UtilsCLR;
using DatabasesPathHelper = Common.Shared.DatabasesPathHelper;

namespace PJService.Logic
{
    //This class is the basic Logic which is responsible for the core functionality of Scene initialize and usage.
    //It is based on SceneBridge class which is  a "wrapper" around the Scene
    public class SceneBuilder : IDisposable
    {
        /// <summary>
        /// InitializeStaticData replaces this list during static construction, so the initializer
        /// only covers the moment before that runs. GetGender searches this list.
        /// </summary>
        private static List<Gender> genders = new List<Gender>();
        /// <summary>
        /// InitializeStaticData also replaces this object, and every scene build receives it.
        /// </summary>
        private static PolyJetServiceEnums enums = new PolyJetServiceEnums();
        /// <summary>
        /// The constructor sets this once. ThreeDFashionAsync, SlicePreviewAsync and DacInitAsync
        /// use this stored helper's token instead of taking a helper as a parameter.
        /// </summary>
        private TaskHelper taskHelper { get; set; }
        private const string MaxAllowedWeightOnTrayConfigKey = "MaxAllowedWeightOnTray";
        /// <summary>
        /// Tray weight limit from configuration, defaulting to 135. CheckMaxAllowedWeightOnTray
        /// multiplies it by 1,000,000 before comparing it with the summed material consumption.
        /// </summary>
        private static long maxAllowedWeightOnTray;
        private const string OpenGLMinimumVersionConfigKey = "OpenGLMinimumVersion";
        private const string StudioDataFolderNameConfigKey = "StudioDataFolder";
        /// <summary>
        /// Minimum OpenGL version string from configuration. It stays null when the key is absent,
        /// and GetComputerSpec then cannot parse it and leaves the GPU marked as not up to date.
        /// </summary>
        private static string openGLMinimumVersion;
        public static IList<Gender> Genders { get { return genders; } }
        public static PolyJetServiceEnums Enums { get { return enums; } }

        /// <summary>
        /// InitializeStaticData computes this once from the GPU queries in GetComputerSpec. The
        /// public setter lets other code replace it.
        /// </summary>
        public static ComputerSpec ComputerSpec { get; set; }

        //--------------------------------Instance params-----------------------------------//
        private SceneCLR.SceneBridge scene = null;
        /// <summary>
        /// Only a successful BuildScene whose description has PackParams records this. PackAsync
        /// uses it to form its fallback output path.
        /// </summary>
        private string TrayId { get; set; }
        /// <summary>
        /// Holds UInt32.MaxValue as a "no mode chosen" marker until BuildScene records the pack
        /// print mode. Estimate refuses to run while the marker is still in place.
        /// </summary>
        private uint SelectedPrintMode { get; set; }
        /// <summary>
        /// Root under the system temp folder where per-user printer databases are written. The
        /// static constructor sets it.
        /// </summary>
        private static readonly string PrintersDatabasesFolderFullPath;
        /// <summary>
        /// Folder holding the default database that is copied for each printer. It is derived from
        /// the StudioDataFolder app setting.
        /// </summary>
        private static readonly string DefaultDatabasesFolderFullPath;
        //--------------------------------Instance params-----------------------------------//

        public SceneBuilder() : this(null) { }

        /// <summary>
        /// Convenience overload with a fresh TaskHelper and the useKatana flag off.
        /// </summary>
        public SceneBuilder(TrayDescription tray) : this(tray, new TaskHelper(), false) { }
        /// <summary>
        /// A null tray skips the database step, and BuildScene returns true at once, so the result
        /// is an empty bridge opened on an empty database path.
        /// </summary>
        public SceneBuilder(TrayDescription tray, TaskHelper taskHelper, bool useKatana = false)
        {
            this.taskHelper = taskHelper;
            // The marker must be set before the build, so that a build without PackParams leaves
            // Estimate disabled.
            this.SelectedPrintMode = UInt32.MaxValue;
            // An empty string here, or from a failed merge, makes the bridge open without a
            // printer-specific database.
            string printerDatabasePath = tray == null ? string.Empty : CreatePrinterDatabaseAndMergeCustomValues(tray.PrinterDescription);
            scene = new SceneBridge(printerDatabasePath, useKatana);
            // Blocks on the async build through Result. A cancellation inside the task reaches the
            // caller wrapped in an AggregateException. A false result, after which BuildScene has
            // already disposed the bridge, becomes this exception.
            if (!BuildSceneAsync(tray, taskHelper).Result)
                throw new Exception("Failed to initialize scene! aborting...");
        }

        /// <summary>
        /// A second call does nothing, because the bridge is nulled after disposal. Methods that
        /// use the instance bridge then throw a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (scene != null)
            {
                scene.Dispose();
                scene = null;
            }
        }

        /// <summary>
        /// No token is given to Task.Run here, and cancellation is checked only after the build
        /// finishes. A cancelled build therefore still runs to completion before the
        /// OperationCanceledException is thrown.
        /// </summary>
        public async Task<bool> BuildSceneAsync(TrayDescription trayDescription, TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var trayBuilt = BuildScene(trayDescription, taskHelper);
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return trayBuilt;
            });
        }

        /// <summary>
        /// Synchronous entry point that uses a fresh TaskHelper, so the caller holds no token to
        /// cancel this build.
        /// </summary>
        public bool BuildScene(TrayDescription trayDescription)
        {
            return BuildScene(trayDescription, new TaskHelper());
        }

        /// <summary>
        /// Runs once before the type is first used. The static field initializers run first, and
        /// InitializeStaticData then overwrites them. If the StudioDataFolder setting is missing,
        /// Path.Combine receives null and throws, which leaves the type unusable.
        /// </summary>
        static SceneBuilder()
        {
            PrintersDatabasesFolderFullPath = @Path.Combine(Path.GetTempPath(), "ZalneVik Print");
            DefaultDatabasesFolderFullPath = @Path.Combine(ConfigurationManager.AppSettings[StudioDataFolderNameConfigKey], "ClientDB");
            InitializeStaticData();
        }

        /// <summary>
        /// Returns the path of a per-printer database copy, or an empty string when no copy is
        /// needed or any step fails. The optional overrideShouldCreateDb delegate replaces the
        /// custom-values test entirely. It can force a copy when there are no custom values, or
        /// suppress a copy that would otherwise be made.
        /// </summary>
        public static string CreatePrinterDatabaseAndMergeCustomValues(PrinterDescription printerDescription, Func<bool> overrideShouldCreateDb = null)
        {
            Logger.Instance.StampStart();
            string printerDatabasePath = string.Empty;

            try
            {
                // When the zipped JSON is present, its deserialized tables replace whatever
                // PrinterCustomValues already held.
                if (!string.IsNullOrEmpty(printerDescription.PrinterCustomValuesZipJSON))
                {
                    Logger.Instance.Info("Got some printer custom values from online printer");
                    printerDescription.PrinterCustomValues = new JavaScriptSerializer().Deserialize<List<CustomValuesTable>>(printerDescription.PrinterCustomValuesZipJSON.UnZip());
                }

                // A copy is needed only if at least one table has at least one row. A list of
                // tables that are all empty counts as nothing to merge.
                var shouldCreateDb = printerDescription.PrinterCustomValues != null && printerDescription.PrinterCustomValues.Any(item => item.KeyValuePerRow.Any());
                if (overrideShouldCreateDb != null ? overrideShouldCreateDb() : shouldCreateDb)
                {
                    string printerId = printerDescription.PrinterId;
                    DatabasesPathHelper databasesPathHelper = new DatabasesPathHelper();
                    string defaultDatabasePath = Extensions.ResolvePath(Path.Combine(DefaultDatabasesFolderFullPath, databasesPathHelper.DefaultDatabaseName));

                    // One folder per user name, with the file inside named by printer id. For
                    // example, printer id P1 gives a file P1.ADB in the current user's folder.
                    printerDatabasePath = Path.Combine(PrintersDatabasesFolderFullPath, Environment.UserName);
                    if (!Directory.Exists(printerDatabasePath))
                    {
                        Directory.CreateDirectory(printerDatabasePath);
                    }
                    Logger.Instance.Info("Directory name for new AM DB: {0}", printerDatabasePath);
                    printerDatabasePath = Path.Combine(printerDatabasePath, printerId + "." + eSupportedFileType.ADB);
                    printerDatabasePath = Extensions.ResolvePath(printerDatabasePath);
                    Logger.Instance.Info("File name for new AM DB: {0}", printerDatabasePath);
                    // Overwrites any earlier copy for this printer, so each call starts from the
                    // current default database before merging.
                    File.Copy(defaultDatabasePath, printerDatabasePath, true);

                    // Checked again because the override delegate can force a copy while
                    // PrinterCustomValues is null or empty. In that case the plain default copy is
                    // used.
                    if (printerDescription.PrinterCustomValues != null && printerDescription.PrinterCustomValues.Count() > 0)
                    {
                        DatabaseSyncBridge.SetPrinterCustomValues(printerDatabasePath, printerDescription.PrinterCustomValues.ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure lands here, including a null printerDescription, which throws on its
                // first property access inside the try.
                Logger.Instance.Warn("Could not merge custom values, using default database: " + ex);
                try
                {
                    // Removes a half-written copy. If the failure came earlier, the path is still
                    // empty or a folder path; File.Exists is then false and nothing is deleted.
                    if (File.Exists(printerDatabasePath))
                    {
                        File.Delete(printerDatabasePath);
                    }
                }
                catch
                {
                    // ignored
                }
                // The empty path tells the caller to fall back to the default database.
                printerDatabasePath = string.Empty;
            }

            Logger.Instance.StampEnd();
            return printerDatabasePath;
        }

        /// <summary>
        /// Resolves the gender by printer name, throwing if the name is unknown. The scene then
        /// computes the modes from the used materials, the tray's reserved materials, the printer's
        /// enabled-mode flags cast to int, and the support material.
        /// </summary>
        public static IEnumerable<PrintMode> GetTrayAvailablePrintingModes(TrayDescription trayDescription, List<String> usedMaterialNames, string supportName)
        {
            var gender = GetGender(trayDescription.PrinterDescription.GenderName);
            Logger.Instance.Info("Machine enable modes: {0}", trayDescription.PrinterDescription.EnableModes.ToString());
            return SceneBridge.GetTrayAvailablePrintingModes(gender, usedMaterialNames,
                                            trayDescription.ReservedMaterialNames,
                                            (int)trayDescription.PrinterDescription.EnableModes,
                                            supportName);
        }

        /// <summary>
        /// Deferred query that returns the ids of modes whose allowed resin counts include the
        /// loaded count. For example, with modes allowing {1, 2} and {3} resins and 2 resins
        /// loaded, only the first mode's id is returned.
        /// </summary>
        public static IEnumerable<int> GetPrinterAvailablePrintModes(Gender gender, int numOfLoadedResinsInPrinter)
        {
            return gender.PrintModesParameters.Where(printMode => printMode.NumbersAllowedResins.Contains(numOfLoadedResinsInPrinter)).Select(printMode => printMode.Id);
        }

        /// <summary>
        /// Returns null when the scene produces no placement items. Otherwise it wraps the items
        /// with the tray id, a false flag, and the validity, dead-zone span and covered-area ratio
        /// the scene reported.
        /// </summary>
        public async Task<AutomaticPlacementResult> AutomaticPlacementAsync(TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                bool isValid;
                float deadzoneSpan;
                double coveredAreaRatio;

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                var automaticPlacementItems = AutomaticPlacement(taskHelper, out isValid, out deadzoneSpan, out coveredAreaRatio);
                
                stopWatch.Stop();
                // Integer division truncates, so 2,900 ms is logged as 2 seconds.
                Logger.Instance.Info("Time for automatic placement operation is: " + stopWatch.ElapsedMilliseconds / 1000 + " seconds");
                // Checked after the placement finishes. The token given to Task.Run only stops a
                // task that has not started yet.
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                if (automaticPlacementItems != null)
                {
                    return new AutomaticPlacementResult(TrayId, automaticPlacementItems, false, isValid, deadzoneSpan, coveredAreaRatio);
                }

                return null;
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Yields null after the task completes when no print mode was selected, or when the
        /// selected id is not among the gender's modes.
        /// </summary>
        public async Task<IEnumerable<PrintModeEstimations>> EstimateAsync(Gender gender, TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var printModeEstimations = Estimate(gender, taskHelper);
                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

                return printModeEstimations;
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancellation is noticed only after the repair returns, so a cancelled repair still runs
        /// to completion.
        /// </summary>
        public async Task<bool> MeshFixAsync(TaskHelper taskHelper, ITrayRepairData inputParams)
        {
            return await Task.Run(() =>
            {
                var isRepaired = MeshFix(taskHelper, inputParams);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return isRepaired;

            }, taskHelper.CancellationTokenSource.Token);
        }

        public async Task<bool> LabelStitchingAsync(TaskHelper taskHelper, LabelStitchingData inputParams)
        {
            return await Task.Run(() =>
            {
                var isRepaired = LabelStitching(taskHelper, inputParams);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return isRepaired;

            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Takes no helper parameter and relies on the TaskHelper stored at construction for the
        /// cancellation check. The fashion call itself receives no token.
        /// </summary>
        public async Task<bool> ThreeDFashionAsync(ThreeDFashionData inputParams)
        {
            return await Task.Run(() =>
            {
                var isRepaired = ThreeDFashion(inputParams);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return isRepaired;

            }, taskHelper.CancellationTokenSource.Token);
        }


        /// <summary>
        /// Returns a tuple of the overall error code, the per-item validation codes keyed by
        /// string, and the dead-zone span the scene reports.
        /// </summary>
        public async Task<Tuple<eErrorCode, IReadOnlyDictionary<string, eValidationErrorCode>, float>> ValidateTrayAsync(TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var validateTray = ValidateTray(taskHelper);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return validateTray;

            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Same pattern as ValidateTrayAsync, without the dead-zone span.
        /// </summary>
        public async Task<Tuple<eErrorCode, IReadOnlyDictionary<string, eValidationErrorCode>>> ValidateDentalAestheticAsync(TaskHelper taskHelper)
        {
            return await Task.Run(() =>
            {
                var validateDentalAesthetic = ValidateDentalAesthetic(taskHelper);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return validateDentalAesthetic;

            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Uses the TaskHelper stored at construction for both the scene call and the cancellation
        /// check.
        /// </summary>
        public async Task<eErrorCode> SlicePreviewAsync(SlicePreviewRequest inputParams)
        {
            return await Task.Run(() =>
            {
                var slicePreview = SlicePreview(taskHelper, inputParams);

                taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                return slicePreview;

            }, taskHelper.CancellationTokenSource.Token);

        }

        /// <summary>
        /// Forwards directly to the bridge, so the instance must not have been disposed.
        /// </summary>
        public string Encrypt(string message, string key)
        {
            return scene.Encrypt(message, key);
        }

        /// <summary>
        /// Opens a separate temporary bridge with no database path and useKatana on. The local
        /// variable hides the field, so the instance scene is untouched, and the temporary bridge
        /// is disposed before returning. The bridge's integer result is cast directly to
        /// GingivaVsTeethResult.
        /// </summary>
        public GingivaVsTeethResult DoesJawIsFirstInDenture(string stlLoc1, string stlLoc2)
        {
            
            using (var scene = new SceneBridge(string.Empty,true))
            {
                return (GingivaVsTeethResult)scene.IsGingivaOrTeeth(stlLoc1, stlLoc2);
            }
        }
       
        /// <summary>
        /// Same temporary-bridge pattern as DoesJawIsFirstInDenture; returns the string the bridge
        /// produces.
        /// </summary>
        public string TextureTheDenture(string stlLoc, string textureLoc)
        {
            using (var scene = new SceneBridge(string.Empty, true))
            {
                return scene.TextureTheDenture(stlLoc, textureLoc);
            }
            
        }

       /// <summary>
       /// Checks cancellation before scheduling the work, unlike the build and placement wrappers,
       /// which check afterwards.
       /// </summary>
       public async Task<bool> VectorSupportAsync(TaskHelper taskHelper, VectorSupportRequest inputParams)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() =>
            {
                return scene.VisualizeSupport(taskHelper, inputParams);
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Uses the TaskHelper stored at construction, not a parameter, for both the check and the
        /// bridge call.
        /// </summary>
        public async Task<DacOperationResult> DacInitAsync(DacOperationRequest inputParams)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() =>
            {
                return scene.DacInit(taskHelper, inputParams);
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// This and the resin distribution methods below forward synchronously to the bridge with
        /// their arguments unchanged. Each returns the bridge's map keyed by short.
        /// </summary>
        public Dictionary<short, double> GetResinDistributionSpheres(double spheres_fraction, short spheres_num, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionSpheres(spheres_fraction, spheres_num, resins);
        }
        public Dictionary<short, double> GetResinDistributionGyroid(double nomSizeMM, double thresh, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionGyroid(nomSizeMM, thresh, resins);
        }

        public Dictionary<short, double> GetResinDistributionPerlin(Dictionary<short, double> bgResinsDist, List<double> lowThresh, List<double> highThresh, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionPerlin(bgResinsDist, lowThresh, highThresh, resins);
        }

        public Dictionary<short, double> GetResinDistributionTuring(Dictionary<short, double> bgResinsDist, List<double> lowThresh, List<double> highThresh, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionTuring(bgResinsDist, lowThresh, highThresh, resins);
        }

        public Dictionary<short, double> GetResinDistributionFibers(double nomDist, double intRad, double extRad, double angle, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionFibers(nomDist, intRad, extRad, angle, resins);
        }

        /// <summary>
        /// Forwards to the bridge's GetResinDistributionCubes under a different public name.
        /// </summary>
        public Dictionary<short, double> GetResinDistributionDiagCubes(double volumeRatio, List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionCubes(volumeRatio, resins);
        }

        public Dictionary<short, double> GetResinDistributionDM(List<List<sDMunit>> resins)
        {
            return scene.GetResinDistributionDM(resins);
        }

        /// <summary>
        /// Cancellation is checked on the given helper before the task starts, and the bridge
        /// receives the same helper.
        /// </summary>
        public async Task<DacOperationResult> DacRenderSlices(TaskHelper th, DacOperationRequest inputParams)
        {
            th.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() =>
            {
                return scene.DacRenderSlices(th, inputParams);
            }, th.CancellationTokenSource.Token);
        }

        public async Task<DacOperationResult> DacRenderSlice(TaskHelper th, DacOperationRequest inputParams)
        {
            th.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() =>
            {
                return scene.DacRenderSlice(th, inputParams);
            }, th.CancellationTokenSource.Token);
        }

        /// <summary>
        /// The assignments map is passed to the bridge unchanged, together with the request and
        /// helper.
        /// </summary>
        public async Task<DacOperationResult> DigitalAnatomyRenderSlice(TaskHelper th, Dictionary<string, string> assignments, DigitalAnatomyRequest inputParams)
        {
            th.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() =>
            {
                return scene.DigitalAnatomyRenderSlice(th, assignments, inputParams);
            }, th.CancellationTokenSource.Token);
        }



        /// <summary>
        /// Prepares the output file, writes an optional tray snapshot beside it, then packs. It
        /// returns the output path, or throws when packing fails, including when the weight check
        /// rejects the tray.
        /// </summary>
        public async Task<string> PackAsync(string apiServiceVersion, PackTray packParams, IEnumerable<PrintModeEstimations> estimationPerPrintMode, UserDefinedPreferences userPreferences, TaskHelper taskHelper, eSlicerType slicerType = eSlicerType.CLASSIC)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

            return await Task.Run(() =>
            {
                string retVal;
                var outputFileUrl = packParams.PackUrl;
                if (string.IsNullOrWhiteSpace(outputFileUrl)) // Invalid File Name, Packing into temp location
                {
                    // Fallback path: <temp>/<TrayId>/<TrayId>.Zalnevik.
                    outputFileUrl = Path.Combine(Path.GetTempPath(), TrayId, TrayId + "." + (eFileTrayType.Zalnevik).ToString());
                }

                // When the fallback path is used, this relies on TrayId. TrayId stays null unless
                // a build with PackParams succeeded, and Path.Combine throws on null.
                var fileInfo = new FileInfo(outputFileUrl);

                // Creates the target folder so that the snapshot and pack writes do not fail on a
                // missing directory.
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }

                // An existing archive is removed so the pack always writes a fresh file. An
                // existing snapshot is not removed; see SaveSnapshotToFile.
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }

                // The snapshot is written before packing because the pack receives its path. An
                // empty path means no snapshot.
                var traySnapShotPath = !string.IsNullOrEmpty(packParams.TraySnapshotUrl) ? SaveSnapshotToFile(fileInfo, packParams.TraySnapshotUrl) : string.Empty;

                // Pack returns false both for a native failure and for a tray over the weight
                // limit; both cases end in the same exception.
                if (this.Pack(apiServiceVersion, fileInfo.FullName, traySnapShotPath, estimationPerPrintMode, userPreferences, taskHelper, slicerType))
                {
                    retVal = fileInfo.ToString();
                }
                else
                {
                    throw new Exception("Failed to pack the tray");
                }

                return retVal;
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Checks cancellation first, then forwards the archive name and target folder to the
        /// bridge's import on a worker task.
        /// </summary>
        public async Task<TrayNodeResult> ImportAsync(string trayFileName, string dirToUnzip, TaskHelper taskHelper)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            return await Task.Run(() => this.Import(trayFileName, dirToUnzip, taskHelper), taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Static lookup through the database bridge; it needs no scene instance.
        /// </summary>
        public static PrinterDependences GetPrinterDependencies(Gender gender)
        {
            return SceneDalBridge.GetPrinterDependencies(gender);
        }

        /// <summary>
        /// Bundles the bridge's status with the per-item path map that the bridge fills through the
        /// out parameter.
        /// </summary>
        public async Task<PrintOnObjectResult> CreatePrintOnObject(TaskHelper taskHelper, PrintOnObjectRequest request)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

            return await Task.Run(() =>
            {
                IReadOnlyDictionary<string, string> pathPerItem;
                var status = scene.CreatePrintOnObject(out pathPerItem, taskHelper, request);

                return new PrintOnObjectResult
                {
                    PathPerItem = pathPerItem,
                    Status = status
                };
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Same pattern as CreatePrintOnObject, using the bridge's jig variant.
        /// </summary>
        public async Task<PrintOnJigResult> CreatePrintOnJig(TaskHelper taskHelper, PrintOnJigRequest request)
        {
            taskHelper.CancellationTokenSource.Token.ThrowIfCancellationRequested();

            return await Task.Run(() =>
            {
                IReadOnlyDictionary<string, string> pathPerItem;
                var status = scene.CreatePrintOnJig(out pathPerItem, taskHelper, request);

                return new PrintOnJigResult
                {
                    PathPerItem = pathPerItem,
                    Status = status
                };
            }, taskHelper.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Forwards to the bridge's denture conversion. The out map receives per-item validation
        /// codes keyed by string.
        /// </summary>
        public List<TrayDentureAssembly> GetSceneForRendering(out IReadOnlyDictionary<string, eValidationErrorCode> invalidDentures)
        {
            return scene.ConvertDenturesForClassification(out invalidDentures);
        }

        public List<DentureClassification> Teeth_Classification_ML(string imgDir, string imgPrefix, int dentures_num, int w, int h)
        {
            return scene.Teeth_Classification_ML(imgDir, imgPrefix, dentures_num, w, h);
        }

        /// <summary>
        /// Returns true for a null description and leaves the scene empty. Before the native build,
        /// it fills in shore data with a material when the printer gender has a
        /// LessThreeBuildMaterials rule. Any exception is logged, turned into false, and the bridge
        /// is disposed.
        /// </summary>
        private bool BuildScene(TrayDescription trayDescription, TaskHelper taskHelper)
        {
            Logger.Instance.StampStart();
            var trayBuilt = true;
            if (trayDescription != null)
            {
                try
                {
                    Gender gender = GetGender(trayDescription.PrinterDescription.GenderName);
                    PrinterMaterialsRuleData printerMaterialsRule = gender.PrinterRules.FirstOrDefault(x => x.Type == ePrinterMaterialsRule.LessThreeBuildMaterials);
                    if (printerMaterialsRule != null)
                    {
                        // Only the gender resins whose names appear among the tray's loaded
                        // materials are passed to the rule.
                        IEnumerable<Material> trayMaterials = gender.Resins.Values.Where(x => trayDescription.LoadedMaterials.TrayMaterials.Contains(x.Name));
                        var traysMaterialInRule = printerMaterialsRule.GetTrayRuleMaterials(trayMaterials);
                        if (traysMaterialInRule.Count() > 0)
                        {
                            // Applies the rule's first material. An item without children gets it
                            // directly. An item with children has each direct child set and the
                            // parent left alone, and grandchildren are not visited.
                            foreach (TrayItem item in trayDescription.TrayItems)
                            {
                                if (item.Children == null || item.Children.Count == 0)
                                {
                                    SetShoreData(item, traysMaterialInRule.FirstOrDefault().Name);
                                }
                                else
                                {
                                    foreach (TrayItem child in item.Children)
                                    {
                                        SetShoreData(child, traysMaterialInRule.FirstOrDefault().Name);
                                    }
                                }
                            }
                        }
                    }

                    // The shared static enums object is passed to every build.
                    trayBuilt = scene.BuildScene(trayDescription, gender, Enums, taskHelper);

                    // Tray id and print mode are recorded only when the build succeeds and
                    // PackParams exists; otherwise they keep their earlier values.
                    if (trayBuilt && trayDescription.PackParams != null)
                    {
                        TrayId = trayDescription.TrayId;
                        SelectedPrintMode = (UInt32)trayDescription.PackParams.PrintMode;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Failed to build scene: " + ex);
                    trayBuilt = false;
                    // Disposing here nulls the bridge. When this build came from the constructor,
                    // the false result then makes the constructor throw.
                    Dispose();
                }
            }

            Logger.Instance.StampEnd();
            return trayBuilt;
        }

        /// <summary>
        /// Fills in shore data without overriding a material that is already set. A missing record
        /// gets the material and ShoreAValue 255. A record with an empty material name gets the
        /// material and keeps its value. Any other record stays as it is.
        /// </summary>
        private void SetShoreData(TrayItem Item, string Material)
        {
            if (Item.ShoreAData == null)
            {
                Item.ShoreAData = new ShoreAData();
                Item.ShoreAData.Material = Material;
                Item.ShoreAData.ShoreAValue = 255;
            }
            else
            {
                if (Item.ShoreAData.Material == "")
                {
                    Item.ShoreAData.Material = Material;
                }
            }
        }

        private IEnumerable<TrayItem> AutomaticPlacement(TaskHelper taskHelper, out bool isValid, out float deadzoneSpan, out double coveredAreaRatio)
        {
            return scene.AutomaticPlacement(taskHelper, out isValid, out deadzoneSpan, out coveredAreaRatio);
        }

        /// <summary>
        /// SelectedPrintMode must have been set by a build with PackParams, and its id must exist
        /// among the gender's print modes. Otherwise this logs an error and returns null.
        /// </summary>
        private IEnumerable<PrintModeEstimations> Estimate(Gender gender, TaskHelper taskHelper)
        {
            if (SelectedPrintMode == UInt32.MaxValue)
            {
                Logger.Instance.Error("Can't estimate without selected print mode.");
                return null;
            }
            var selectedPrintMode = gender.PrintModesParameters.FirstOrDefault(x => x.Id == SelectedPrintMode);
            if (selectedPrintMode == null)
            {
                Logger.Instance.Error("Cant estimate illegal print mode");
                return null;
            }

            return scene.Estimate(selectedPrintMode, taskHelper);
        }

        /// <summary>
        /// The ref arguments start as null and 0, and the scene fills them in.
        /// </summary>
        private Tuple<eErrorCode, IReadOnlyDictionary<string, eValidationErrorCode>, float> ValidateTray(TaskHelper taskHelper)
        {
            IReadOnlyDictionary<string, eValidationErrorCode> trayItemsValidationResults = null;
            float deadzoneSpan = 0;
            var validationResult = scene.Validate(ref trayItemsValidationResults, ref deadzoneSpan, taskHelper);

            return Tuple.Create(validationResult, trayItemsValidationResults, deadzoneSpan);
        }

        private Tuple<eErrorCode, IReadOnlyDictionary<string, eValidationErrorCode>> ValidateDentalAesthetic(TaskHelper taskHelper)
        {
            IReadOnlyDictionary<string, eValidationErrorCode> trayItemsValidationResults = null;
            var validationResult = scene.ValidateDentalAesthetic(ref trayItemsValidationResults, taskHelper);

            return Tuple.Create(validationResult, trayItemsValidationResults);
        }

        private eErrorCode SlicePreview(TaskHelper taskHelper, SlicePreviewRequest inputParams)
        {
            return scene.SlicePreview(taskHelper, inputParams);
        }

        private bool MeshFix(TaskHelper taskHelper, ITrayRepairData inputParams)
        {
            return scene.MeshFix(taskHelper, inputParams);
        }

        private bool LabelStitching(TaskHelper taskHelper, LabelStitchingData inputParams)
        {
            return scene.LabelStitching(taskHelper, inputParams);
        }

        /// <summary>
        /// Unpacks the request into the registration image, fabric image, object file name and
        /// output path that the bridge expects.
        /// </summary>
        private bool ThreeDFashion(ThreeDFashionData inputParams)
        {
            return scene.ThreeDFashion(inputParams.InputRegImageName, inputParams.InputFabricImageName, inputParams.InputObjzfName, inputParams.OutputPath);
        }

        /// <summary>
        /// Short-circuits: the bridge's Pack runs only when the weight check passes and the file
        /// name is non-empty. The slicer type is passed as its underlying uint.
        /// </summary>
        private bool Pack(string apiServiceVersion, string trayZipFileName, string traySnapShotPath, IEnumerable<PrintModeEstimations> estimationPerPrintMode, UserDefinedPreferences userPreferences, TaskHelper taskHelper, eSlicerType slicerType)
        {
            return (CheckMaxAllowedWeightOnTray(estimationPerPrintMode, this.SelectedPrintMode) &&
                    !string.IsNullOrEmpty(trayZipFileName) &&
                    scene.Pack(trayZipFileName, traySnapShotPath, estimationPerPrintMode, userPreferences, taskHelper, (uint)slicerType, apiServiceVersion));
        }

        private TrayNodeResult Import(string trayFileName, string dirToUnzip, TaskHelper taskHelper)
        {
            return scene.Import(trayFileName, dirToUnzip, taskHelper);
        }

        /// <summary>
        /// Returns true, applying no limit, when no estimations are given. Returns false when none
        /// of them matches the selected mode. Otherwise it returns whether the summed consumption
        /// stays strictly below the limit times 1,000,000.
        /// </summary>
        private bool CheckMaxAllowedWeightOnTray(IEnumerable<PrintModeEstimations> estimationsPerPrintMode, UInt32 printModeId)
        {
            if (estimationsPerPrintMode == null || estimationsPerPrintMode.Count() == 0)
            {
                return true;
            }

            long totalConsumption = 0;
            var printModeEstimations = estimationsPerPrintMode.FirstOrDefault(x => x.AssociatedPrintMode.Id == printModeId);
            if (printModeEstimations == null)
            {
                return false;
            }

            // Each consumption is truncated to long before it is added. With the default limit of
            // 135 the bound is 135,000,000. Consumptions of 60,000,000.7 and 70,000,000.9 add up
            // to 130,000,000 and pass, while a total of exactly 135,000,000 fails.
            printModeEstimations.MaterialConsumptions.ForEach(x => totalConsumption += (long)(x.Consumption));
            return totalConsumption < maxAllowedWeightOnTray * 1000 * 1000;
        }

        /// <summary>
        /// Builds all the shared static data and runs once from the static constructor. Genders and
        /// lookup lists come from the database bridge.
        /// </summary>
        private static void InitializeStaticData()
        {
            Logger.Instance.StampStart();

            genders = SceneDalBridge.GetGenders().ToList();
            List<GridStyle> gridStyles = SceneDalBridge.GetAllGridStyles().ToList();
            List<TrayType> trayTypes = SceneDalBridge.GetAllTrayTypes().ToList();
            List<InputColorProfile> colorProfiles = SceneDalBridge.GetAllInputColorProfiles().ToList();

            var trayStates = new List<EnumDescription>();
            // Each enum's key/value pairs become EnumDescription entries, which are gathered into
            // the combined enums object below.
            EnumsGenerator.GetEnumValues<eTrayState>().ToList().ForEach(pair => trayStates.Add(new EnumDescription(pair.Key, pair.Value)));

            var printerStatues = new List<EnumDescription>();
            EnumsGenerator.GetEnumValues<ePrinterStatus>().ToList().ForEach(pair => printerStatues.Add(new EnumDescription(pair.Key, pair.Value)));

            var resinTypes = new List<EnumDescription>();
            EnumsGenerator.GetEnumValues<eResinType>().ToList().ForEach(pair => resinTypes.Add(new EnumDescription(pair.Key, pair.Value)));

            var coatingFinishes = new List<EnumDescription>();
            EnumsGenerator.GetEnumValues<eCoatingFinish>().ToList().ForEach(pair => coatingFinishes.Add(new EnumDescription(pair.Key, pair.Value)));

            enums = new PolyJetServiceEnums(trayStates, resinTypes, coatingFinishes, gridStyles, printerStatues, trayTypes, colorProfiles);

            maxAllowedWeightOnTray = 135;
            // A configured value overrides the default of 135. If the key exists but its value
            // does not parse, TryParse sets the limit to 0.
            if (ConfigurationManager.AppSettings.AllKeys.Contains(MaxAllowedWeightOnTrayConfigKey))
            {
                Int64.TryParse(ConfigurationManager.AppSettings[MaxAllowedWeightOnTrayConfigKey], out maxAllowedWeightOnTray);
            }
            // Must be read before GetComputerSpec below, which parses this value.
            if (ConfigurationManager.AppSettings.AllKeys.Contains(OpenGLMinimumVersionConfigKey))
            {
                openGLMinimumVersion = ConfigurationManager.AppSettings[OpenGLMinimumVersionConfigKey];
            }

            ComputerSpec = GetComputerSpec();
            Logger.Instance.StampEnd();
        }

        /// <summary>
        /// Exact, case-sensitive match on PrinterName; the first match wins, and an unknown name
        /// throws.
        /// </summary>
        public static Gender GetGender(string genderName)
        {
            Gender gender = Genders.FirstOrDefault(gen => gen.PrinterName == genderName);
            if (gender == null)
            {
                throw new Exception("Couldn't find gender [" + genderName + "]");
            }

            return gender;
        }

        /// <summary>
        /// Compares the GPU's reported OpenGL version with the configured minimum. OpenGLVersion
        /// and IsGpuDriverUpToDate are set only when both versions parse. Any failure just logs and
        /// leaves them at their defaults.
        /// </summary>
        private static ComputerSpec GetComputerSpec()
        {
            ComputerSpec retVal = new ComputerSpec();
            Version driverVersionForKatanaSupport = null;
            Version driverVersionOnMachine = null;
            try
            {
                if (!Version.TryParse(openGLMinimumVersion, out driverVersionForKatanaSupport))
                {
                    Logger.Instance.Error("OpenGLMinimumVersion is incorrect or missing in app.config");
                }

                string retrivedVersion = GpuBridge.GetOpenGLVersion();

                Logger.Instance.Info("GetOpenGLVersion returned " + retrivedVersion);

                string retrivedRenderer = GpuBridge.GetOpenGLRenderer();

                Logger.Instance.Info("GetOpenGLRenderer returned " + retrivedRenderer);
                // Keeps the text before the first space, so "4.6.0 Build 27" becomes "4.6.0". A
                // string that has no space, or starts with one, is kept whole.
                if (retrivedVersion != null && retrivedVersion.IndexOf(" ") > 0)
                {
                    retrivedVersion = retrivedVersion.Substring(0, retrivedVersion.IndexOf(" "));
                }
                
                Logger.Instance.Info("After substring " + retrivedVersion);
                // Version.TryParse needs two to four numeric components, so a bare "4" fails.
                if (Version.TryParse(retrivedVersion, out driverVersionOnMachine))
                {
                    Logger.Instance.Info("Got OpenGL Version: {0}", driverVersionOnMachine.ToString());
                }
                else
                {
                    Logger.Instance.Error("Failed to get OpenGL version");
                }
            }
            catch
            {
                Logger.Instance.Error("Error - Failed to get OpenGL version");
            }

            if (driverVersionOnMachine != null && driverVersionForKatanaSupport != null)
            {
                retVal.OpenGLVersion = driverVersionOnMachine.ToString();
                // Versions are compared component by component. For example, 4.6.0 against a
                // minimum of 4.5 compares greater, so the driver counts as up to date.
                retVal.IsGpuDriverUpToDate = driverVersionOnMachine.CompareTo(driverVersionForKatanaSupport) >= 0;

                if (retVal.IsGpuDriverUpToDate)
                {
                    Logger.Instance.Info("GPU version supports Katana!");
                }
                else
                {
                    Logger.Instance.Error("Error - GPU version not supports Katana!");
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes the image from a data URL to a PNG next to the archive, with the same name and a
        /// .png extension, and returns that path. An existing file with that name is kept and not
        /// overwritten.
        /// </summary>
        private static string SaveSnapshotToFile(FileInfo fileInfo, string traySnapshotDataUrl)
        {
            var snapShotFileFullName = Path.Combine(new[] { Path.ChangeExtension(fileInfo.FullName, "png") });

            if (!File.Exists(snapShotFileFullName))
            {
                // The lazy type group stops at the first comma. For
                // "data:image/png;base64,<payload>", the data group is the text after that comma,
                // which is then decoded as base64.
                var snapshotInByte = Convert.FromBase64String(Regex.Match(traySnapshotDataUrl, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value);
                File.WriteAllBytes(snapShotFileFullName, snapshotInByte);
            }
            else
            {
                Logger.Instance.Info("tray snapshot file: {0} already exist", snapShotFileFullName);
            }

            return snapShotFileFullName;
        }
    }
}
