using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using NLog;
using Telnedex;
using Telnedex.Cmb;
using Telnedex.Enumerations;
using Telnedex.Model;
using Telnedex.Structs;
using CmbImageType = Telnedex.Enumerations.CmbImageType;

namespace PeldenorAPI.Interop
{

    /// <summary>
    /// c# interface extension that talks to libomega to manipulate cmb files
    /// </summary>
    public class PeldenorCmb : CmbOperations
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        readonly PeldenorApplication _app;
        readonly string _strataDir;
        PrinterType _printerType;
        BuildEnvelope _buildEnvelope;
        double _partGutter;

        public const int BASELINE_INDEX = 0;
        public const int NO_BASE_INDEX = 1;
        public const int SMALL_BASE_INDEX = 2;
        public const int LARGE_BASE_INDEX = 3;
        public const int SAC_TOWER_LIMITS_SIZE = 4;

        readonly Lazy<double[]> _sacTowerHeightLimits;
        

        public PeldenorCmb(PeldenorApplication app, string strataDir)
        {
            _app = app;
            _strataDir = strataDir;
            // The limits are fetched from native code once, on first use, even if several threads
            // ask at the same time.
            _sacTowerHeightLimits = _sacTowerHeightLimits = new Lazy<double[]>(this.ExtractLimits, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private double[] ExtractLimits()
        {
            double[] limits = new double[SAC_TOWER_LIMITS_SIZE];
            // Index 0 is a fixed zero baseline; the native call fills indices 1 to 3.
            limits[BASELINE_INDEX] = 0.0;
            PeldenorInterop.getSacTowerHeightsLimitsChar(ref limits[NO_BASE_INDEX], ref limits[SMALL_BASE_INDEX], ref limits[LARGE_BASE_INDEX]);
            return limits;
        }

        public double BaseLineSacTowerHeightLimit { get { return _sacTowerHeightLimits.Value[BASELINE_INDEX]; } }
        public double NoBaseSacTowerHeightLimit { get { return _sacTowerHeightLimits.Value[NO_BASE_INDEX]; } }
        public double SmallBaseSacTowerHeightLimit { get { return _sacTowerHeightLimits.Value[SMALL_BASE_INDEX]; } }
        public double LargeBaseSacTowerHeightLimit { get { return _sacTowerHeightLimits.Value[LARGE_BASE_INDEX]; } }
        public double[] SacTowerHeightLimits { get { return _sacTowerHeightLimits.Value;  } }

        private void CheckResult(int ret, string context)
        {
            // Any negative native return code becomes an InteropException labelled with the
            // calling operation.
            if (ret < 0)
            {
                throw new Telnedex.Exceptions.InteropException(context);
            }
        }

        public override void ResetLayerInfo()
        {
            // A layer count of zero resets both the material and the height tables.
            PeldenorInterop.initLayerMaterialsChar(0);
            PeldenorInterop.initLayerHeightsChar(0);
        }

        protected override void InitLayerInfo(int maxLayers)
        {
            PeldenorInterop.initLayerMaterialsChar(maxLayers);
            PeldenorInterop.initLayerHeightsChar(maxLayers);
        }

        protected override int findTopMaterialChangeFromCmbChar(string filePath, out double ZFirstLayer, out double zSecondLayer, out double zShrink,
            out double firstLayerBeadArea, bool fullHeightSacPart, int maxLayers)
        {
            int pStart = 0;
            int ret = PeldenorInterop.findTopMaterialChangeFromCmb(_app.App, ref pStart, filePath, out ZFirstLayer, out zSecondLayer, out zShrink, out firstLayerBeadArea, fullHeightSacPart, maxLayers);
            CheckResult(ret, "findTopMaterialChangeFromCmbChar");
            return pStart;
        }

        /// <summary>
        /// Returns a list of length 2*maxLayers with isInterfaceLayer for the respective materials. 
        /// This is to pass to the tower generator and export a CMB with layer material flags.
        /// </summary>
        /// <param name="maxLayers"></param>
        /// <returns></returns>
        public override int[] GetLayerMaterialFlags(int maxLayers)
        {
            int[] result = null;
            IntPtr pLayerFlags;
            PeldenorInterop.getLayerMaterialFlags(out pLayerFlags, maxLayers);

            // A null pointer returns null instead of an empty array; the native buffer is freed
            // after copying.
            if (pLayerFlags != IntPtr.Zero)
            {
                // Two flags per layer, so 10 layers give 20 ints.
                result = new int[maxLayers * 2];
                Marshal.Copy(pLayerFlags, result, 0, maxLayers * 2);
                Marshal.FreeCoTaskMem(pLayerFlags);
            }
            return result;
        }

        public override ICmbInfo GetCmbInfo(String cmbPath, Boolean includeContours)
        {
            return new CmbInfo(cmbPath);
        }

        public T ReadCmb<T>(String cmbPath, ICmbReader<T> reader)
        {
            try
            {
                return new CmbProcessor<T>(_app, cmbPath, reader).process();
            }
            catch (Exception e)
            {
                Logger.Error(e, "ReadCmb");
                throw;
            }
        }

        

        protected override void setLayerMaterialFlags(int[] layerFlags, int maxLayers)
        {
            PeldenorInterop.setLayerMaterialFlags(layerFlags, maxLayers);
        }

        public override bool IsSeparateSacTowerBaseSupported(PrinterType type)
        {
            return PeldenorInterop.isSeparateBaseSupportedChar(type.Name());
        }

        public CmbVersion GetCmbVersion(string modelerType)
        {
            int major, minor;
            PeldenorInterop.modelerCmbVersionChar(modelerType, out major, out minor);
            return new CmbVersion(major, minor);
        }

        public bool isCameraSupported(string modelerType)
        {
            return PeldenorInterop.isCameraSupportedChar(modelerType);
        }

        public override bool ShouldUseSeparateBaseForSacTower(PrinterType type, double zHeight, double towerHt, string partMaterial)
        {
            return PeldenorInterop.shouldUseSeparateBaseForSacTowerChar(type.Name(), zHeight, towerHt, partMaterial);
        }



        protected override void FindSacrificeCMBTemplatesInternal(string printerType, string partMaterial, double zHeight, double towerHt, CmbTowerType towerType, 
            out string towerFilePath, out string towerBaseFilePath, out bool separateBase, out bool preserveSourceBeadModes, int numLayers)
        {
            // A negative layer count means none was supplied, so it is derived from the tower
            // height, e.g. 0.5 / 0.01 gives 50 layers; the cast truncates.
            if (numLayers < 0)
            {
                // if numLayers is not provided, assume number of layers generated by Peldenor is same as number of layers as (TowerHeight / zHeight)
                numLayers = (int) (towerHt / zHeight);
            }
            FindSacrificeCMBTemplates(printerType, partMaterial, zHeight, towerHt, towerType, out towerFilePath, out towerBaseFilePath, out separateBase, out preserveSourceBeadModes, numLayers);
        }

        /// <summary>
        /// Build cmbs with the given placements. Check the gui applications for more information. 
        /// </summary>
        /// <returns>The return status of the merge operation</returns>
        public override MergeCmbsResponse MergeCMBs(PrinterType printerType, IEnumerable<PlacementInfo> parts, double partGutter,
            PlacementInfo ppInfo, CmbVersion? outputVersion,
            string outputFile, DataUrl imageData, int[] zPauses, bool confidential, string userId, bool cmbLock, string modellerSerialNumber,
            string controllerSwVersion, bool variableWidth, BuildEnvelope buildEnvelope, CmbVersion modelerCmbVersion, bool supportsVariableWidthRemnantFill,
            SimulationInfo simulationInfo)
        {
            try
            {
                if (ppInfo != null)
                {
                    ValidatePurgePartPlacement(buildEnvelope, ppInfo.cmbFilePath, ppInfo.offsets.x, ppInfo.offsets.y);
                }

                // When the options check returns false, the preview image is dropped from the
                // merge.
                imageData = DetermineCmbOptions(ref outputVersion, variableWidth, modelerCmbVersion,
                    supportsVariableWidthRemnantFill)
                    ? imageData
                    : null;

                string outputVer = null;
                if (outputVersion.HasValue)
                    outputVer = outputVersion.ToString();

                using (var pack = new CmbPack())
                {
                    // The purge part is added first, so it begins at the bottom and the other
                    // parts are placed below it in z.
                    if (ppInfo != null)
                    {
                        //Do this first since the PP is the highest z no matter what!
                        //this is the force the PP to begin at the bottom so the rest of the parts are lower!!!!!!
                        AddPlacementToPack(pack, ppInfo);
                    }


                    //Add all the parts!!!
                    foreach (var part in parts)
                    {
                        AddPlacementToPack(pack, part);
                    }


                    // Null pauses become an empty array so the native call always gets a valid
                    // pointer and a count of zero.
                    if (zPauses == null)
                    {
                        // helps interop
                        zPauses = new int[0];
                    }

                    int nZPauses = zPauses.Length;
                    // Without simulation info, the defaults are segment length 0, "inches", build
                    // mode "none" and an empty metrics path.
                    var segmentLength = simulationInfo?.segmentLength ?? 0;
                    var units = simulationInfo?.units ?? "inches";
                    var buildMode = simulationInfo?.buildMode ?? "none";
                    var metricsOutputPath = simulationInfo?.outputFile ?? "";

                    using (var options = new CmbMergeOptions(printerType.ToUnmString(), outputFile, "Written by ZalneVik Print!!!!!", outputVer, (int)CmbMergeMethod.legacy, false, nZPauses, zPauses, confidential, userId, cmbLock,
                        modellerSerialNumber, controllerSwVersion, segmentLength, units, buildMode, metricsOutputPath))
                    {
                        using (var mergeOp = new CmbMergeOperation(_app, pack, options))
                        {

                            if (imageData != null)
                            {
                                //These calls will add images to the cmb
                                mergeOp.AddImage(imageData);
                            }

                            var mergeCmbsResponse = mergeOp.Merge(_strataDir, directConfig: false);

                            // With simulation info, success is judged by the metrics output file
                            // instead of the cmb.
                            var outputPath = simulationInfo == null ? outputFile : metricsOutputPath;

                            var cmbFile = new FileInfo(outputPath);
                            // A missing or empty result file marks the response as a merge error
                            // even when the native call returned normally.
                            if (!cmbFile.Exists || cmbFile.Length <= 0)
                            {
                                ErrorUtils.setProtoError(mergeCmbsResponse.diagnostic_info,
                                    DiagnosticInfoErrorCategory.MACHINE_CONDITION_ERROR,
                                    DiagnosticInfoStatusCode.GENERAL_MERGE_CMB_ERROR, "Failed to merge cmb.");

                                Logger.Error("Failed to merge cmb: result file {0} does not exist.", outputPath);
                            }

                            return mergeCmbsResponse;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "MergeCMBs");
                throw;
            }
        }

        public override List<Tuple<int, int>> ValidateSilhouettes(PrinterType printerType, PlacementInfo[] parts, BuildEnvelope buildEnvelope, double partGutter)
        {

            var invalidPairs = new List<Tuple<int, int>>();

            try
            {
                using (var pack = new CmbPack())
                {

                    //Note, no special PP override code here!!!!!!!!
                    foreach (var part in parts)
                    {
                        AddPlacementToPack(pack, part);
                    }

                    using (var validateOp = new CmbValidationOperation(_app, pack, buildEnvelope.buildVolumeWidth, buildEnvelope.buildVolumeDepth, partGutter))
                    {
                        int pairCount;
                        IntPtr pInvalidPairs;

                        PeldenorInterop.validateSilhouettes(validateOp.Resource, out pairCount, out pInvalidPairs);

                        // Native code returns a flat list of part indices, two per pair, so
                        // {0,2,1,3} becomes (0,2) and (1,3).
                        int invalidPairLength = pairCount * 2;
                        int[] results = new int[invalidPairLength];

                        // The native buffer is copied and freed only when pairs were reported.
                        if (pairCount > 0 && pInvalidPairs != IntPtr.Zero)
                        {
                            Marshal.Copy(pInvalidPairs, results, 0, invalidPairLength);
                            Marshal.FreeCoTaskMem(pInvalidPairs);
                        }

                        int index = 0;
                        int second = index + 1;
                        while (second < invalidPairLength)
                        {
                            invalidPairs.Add(new Tuple<int, int>(results[index], results[second]));
                            index = second + 1;
                            second = index + 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "ValidateSilhouettes");
                throw;
            }
            return invalidPairs;
        }

        private static void AddPlacementToPack(CmbPack pack, PlacementInfo placementInfo)
        {
            pack.AddPlacementInfo(placementInfo.cmbFilePath,
                placementInfo.offsets?.x ?? 0,
                placementInfo.offsets?.y ?? 0,
                placementInfo.rotationInZ,
                placementInfo.rotationContourShift?.x ?? 0,
                placementInfo.rotationContourShift?.y ?? 0);
        }

        public override void SetPrinterTypeForPacking(PrinterType printerType, BuildEnvelope buildEnvelope, double partGutter)
        {
            _printerType = printerType;
            _buildEnvelope = buildEnvelope;
            _partGutter = partGutter;
        }

        public override int[] getCmbZPauses(string cmbPath)
        {
            int ret;
            try
            {
                int zPauseCount;
                IntPtr pZPauses;
                ret = PeldenorInterop.getCmbZPauses(_app.App, cmbPath, out zPauseCount, out pZPauses);
                // A negative return skips this block and reaches CheckResult below, which throws.
                if (ret >= 0)
                {
                    int[] zPauses = new int[zPauseCount];
                    
                    if (pZPauses != IntPtr.Zero && zPauseCount > 0){
                        Marshal.Copy(pZPauses, zPauses, 0, zPauseCount);
                        Marshal.FreeCoTaskMem(pZPauses);
                    }
                    return zPauses;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "getCmbZPauses");
                throw;
            }
            CheckResult(ret, "getCmbZPauses");
            return new int[0];
        }

        public override CmbImageList GetCmbImageList(string cmbFilename)
        {
            return new CmbImageList(GetImagesFromCmb, cmbFilename);
        }

        public List<CmbImage> GetImagesFromCmb(string cmbPath)
        {
            int sourceTotalImages;
            int i = 0;
            // The buffer holds 4096 characters, the limit on the native side.
            var imageName = new System.Text.StringBuilder(MAX_BUF_SIZE); //4096 is the magic buffer size on the c++ side.. can't exceed that!
            var imageList = new List<CmbImage>();
            do
            {
                CmbImageType imgType;
                CmbImageContent imgContent;
                int width;
                int height;
                int imageLength;
                IntPtr cmbImage;
                GetCmbImage(cmbPath, i, out sourceTotalImages, imageName, out imgType, out imgContent, out width, out height, out imageLength, out cmbImage);

                // The index advances after every call, so an image that comes back empty is
                // skipped; the do-while always makes at least one call, even for a cmb with no
                // images.
                if (sourceTotalImages > 0 && imageLength > 0 && cmbImage != IntPtr.Zero)
                {
                    imageList.Add(new CmbImage(imgType, imgContent, width, height, imageName.ToString(), imageLength, GetBytes(imageLength, cmbImage)));
                }
                else if (cmbImage != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(cmbImage);
                }
                i++;
            } while (i < sourceTotalImages);
            return imageList;
        }

        private void GetCmbImage(string cmbPath, int imageIndex, out int totalImages, System.Text.StringBuilder imageName, out CmbImageType imgType,
            out CmbImageContent imgContent, out int width, out int height, out int byteCount, out IntPtr imagePtr)
        {
            int ret;
            try
            {
                ret = PeldenorInterop.getCmbImage(_app.App, cmbPath, imageIndex, out totalImages, imageName, out imgType, out imgContent, out width, out height, out byteCount, out imagePtr);
            }
            catch (Exception e)
            {
                Logger.Error(e, "GetCmbImage");
                throw;
            }
            CheckResult(ret, "GetCmbImage");
        }

        private byte[] GetBytes(int byteCount, IntPtr imagePtr)
        {
            byte[] imageData = new byte[byteCount];
            Marshal.Copy(imagePtr, imageData, 0, byteCount);
            // The native image buffer is freed right after copying, so the pointer must not be
            // used again.
            Marshal.FreeCoTaskMem(imagePtr);
            return imageData;
        }

        private const int MAX_BUF_SIZE = 4096;

        private void FindSacrificeCMBTemplates(string modelerType, string partMaterial, double zHeight, double towerHt, CmbTowerType towerType,
            out string towerFilePath, out string towerBaseFilePath, out bool separateBase, out bool preserveSourceBeadModes, int numLayers)
        {
            var cmbTowerFile = new System.Text.StringBuilder(MAX_BUF_SIZE);
            var cmbTowerBaseFile = new System.Text.StringBuilder(MAX_BUF_SIZE); // shouldn't exceed MAX_BUF_SIZE
            var separateBaseBool = false;
            var preserveSourceBeadModesBool = false;
            var ret = PeldenorInterop.findSacrificeCMBTemplates(_app.App, modelerType, partMaterial, zHeight, towerHt, towerType, cmbTowerFile, cmbTowerBaseFile, MAX_BUF_SIZE,
                ref separateBaseBool, ref preserveSourceBeadModesBool, numLayers);
            CheckResult(ret, "FindSacrificeCMBTemplates");
            separateBase = separateBaseBool;
            preserveSourceBeadModes = preserveSourceBeadModesBool;
            // Trimmed because native code fills a fixed-size buffer.
            towerFilePath = cmbTowerFile.ToString().Trim();
            if (separateBase)
            {
                towerBaseFilePath = cmbTowerBaseFile.ToString().Trim();
            }
            else
            {
                // The base path is only meaningful when a separate base is used; otherwise it is
                // null.
                towerBaseFilePath = null; // don't leave garbage in there...
            }
        }

        /// <summary>
        /// Generate the sacrifice tower for use with the sender. Needs to call the multi-solid pp method with the provided details.
        /// </summary>
        /// <param name="cmbTemplatePath">path to a base file to use if generating a new tower base; otherwise ignored</param>
        /// <param name="numLayers">used by openFab tower generation logic to determine which z heights should have support</param>
        /// <param name="sliceHeight">slice height used to generate cmbtemplatepath; used to determine where to add support during tower generation</param>
        /// <param name="zFirstLayer">set to nonzero to extend first z layers of all towers to within tolerance of this value; used in situations where the first layers are ruined by the tower shrinkage</param>
        /// <param name="zSecondLayer">set to nonzero to extend second z layer of all towers to within tolerance of this value; used in situations where the first layers are ruined by the tower shrinkage</param>
        /// <param name="zShrink">measured shrinkage of second layer of source part; this value is used to scale layers in the tower</param>
        /// <param name="firstLayerBeadArea">unused</param>
        /// <param name="towerType">indicates how tower should be extended vertically to a value above 1/2 inch</param>
        /// <param name="towerHeight">set to nonzero to allow tower generation logic to extend the tower vertically; value of zero will use 1/2 inch as tower height; tower heights less than 1/2 inch are not allowed as that causes problems in the modeler</param>
        /// <param name="supportOnlyFirstLayer">in conjunction with supportOnEveryLayer, towerSupportHeight, zHeight, this param indicates the z heights that need support in addition to the part layer heights.  If supportOnlyFirstLayer is true, support will be added
        /// on only the first layer in addition to zHeight layers, wherever supportOnEveryLayer is true, support will be added in addition to zhHeight layers, otherwise, one layer of support every z = towerSupportHeight will be added in addition to
        /// the zHeight layers.</param>
        /// <param name="supportOnEveryLayer">in conjunction with supportOnlyFirstLayer, towerSupportHeight, zHeight, this param indicates the z heights that need support in addition to the part layer heights.  If supportOnlyFirstLayer is true, support will be added
        /// on only the first layer in addition to zHeight layers, wherever supportOnEveryLayer is true, support will be added in addition to zhHeight layers, otherwise, one layer of support every z = towerSupportHeight will be added in addition to
        /// the zHeight layers.</param>
        /// <param name="towerSupportHeight">set to nonzero to add support in addition to part layers if supportOnEveryLayer and supportOnlyFirstLayer are false.  One layer of support will be added every z = towerSupportHeight int addition to the required zHeight support.
        /// For example, for zHeight=.001 towerSupportHeight=.005 supportOnlyFirstLayer=0 and supportOnEveryLayer=0, support will be added to the tower at z=.001,.005,.010,.015,.020,.025,.030 etc. 
        /// For zHeight=.001 towerSupportHeight=.005 supportOnlyFirstLayer=0 and supportOnEveryLayer=1, support will be added to the tower at z=.001,.002,.003,.004,.005,.006,.007,.008,.009,.010,,.015,.020,.025,.030 etc. 
        /// For zHeight=.001 towerSupportHeight=.005 supportOnlyFirstLayer=1 and supportOnEveryLayer=0, support will be added to the tower at z=.001,.002,.005,.010,.015,.020,.025,.030 etc. Note that supportOnEveryLayer and supportOnlyFirstLayer may not both be true</param>
        public override GeneratePurgePartResponse MakeSacrificeCMB(string cmbTemplatePath, int numLayers, double sliceHeight, double zFirstLayer, double zSecondLayer, double zShrink, double firstLayerBeadArea,
            int towerType, int towerHeight, bool supportOnlyFirstLayer, bool supportOnEveryLayer, int towerSupportHeight)
        {

            var pBuffer = new System.Text.StringBuilder(MAX_BUF_SIZE);
            // A fresh GUID makes each generated tower file name unique inside the shared temp
            // directory.
            int ret = PeldenorInterop.makeSacrificeCMBName(_app.App, towerType, Guid.NewGuid().ToString(), pBuffer);
            CheckResult(ret, "makeSacrificeCMBName");
            var cmbOutFile = Path.Combine(Path.GetTempPath(), pBuffer.ToString());



            GeneratePurgePartResponse result = PeldenorInterop.makeTowerCMB(_app.App, cmbTemplatePath, cmbOutFile, numLayers, 0,
                sliceHeight, zFirstLayer, zSecondLayer, zShrink, firstLayerBeadArea, towerType, towerHeight, supportOnlyFirstLayer ? 1 : 0,
                supportOnEveryLayer, towerSupportHeight);
            result.filepath = cmbOutFile.ToString();
            return result;
        }


        //Extruder Tower!!!!
        public override GeneratePurgePartResponse MakeMultiExtruderTowerCmb(string parametersFile, string[] packCmbList, int towerHeightType)
        {
            

            var pBuffer = new System.Text.StringBuilder(MAX_BUF_SIZE);
            //We are going with type 2 seeing as it's the closest to what we are doing here!!!!
            int towerType = 2;

            int ret = PeldenorInterop.makeSacrificeCMBName(_app.App, towerType, Guid.NewGuid().ToString(), pBuffer);
            CheckResult(ret, "makeSacrificeCMBName");
            var cmbOutFile = Path.Combine(Path.GetTempPath(), pBuffer.ToString());

            var numCmbsinPack = packCmbList.Length;

            GeneratePurgePartResponse result = PeldenorInterop.makeMultiExtTowerCMB(_app.App, parametersFile, packCmbList, numCmbsinPack, towerHeightType, cmbOutFile);
            result.filepath = cmbOutFile.ToString();
            return result;
        }


        /// <summary>
        /// Extract extruders from a cmb
        /// </summary>
        public override bool GetCompatibilityAndExtruders(string[] packCmbList, int numCmbsInPack, out List<ExtruderInfo> extruders)
        {

            extruders = PeldenorInterop.requiredExtruders(_app.App, packCmbList, numCmbsInPack);


            // True only when more than one extruder is needed; the list is returned through
            // extruders either way.
            return extruders.Count > 1;
        }

        public static int CompareCMBs(string cmbPath1, string cmbPath2, CmbCompareParams prms)
        {
            return PeldenorApi.CompareCMBs(cmbPath1, cmbPath2, prms);
        }
    }
}
