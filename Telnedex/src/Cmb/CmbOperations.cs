/*
 * Base for CMB file operations: subclasses supply CMB reading, layer-material bookkeeping, tower
 * template lookup, merging and packing. This class builds placement checks, layer-change
 * summaries, purge-part tower data and output-version choices on top of those abstract calls. The
 * layer methods run in a fixed order: InitLayerInfo prepares for a layer count,
 * findTopMaterialChangeFromCmbChar scans one file, and GetLayerMaterialFlags reads the counts
 * back. SetLayerMaterialFlags prepares again and loads counts summed elsewhere. Placement helpers
 * measure parts by their CMB bounding boxes and throw when tray limits are exceeded.
 */
using NLog;
using Poly2Tri.Triangulation.Polygon;
using Poly2Tri.Utility;
using Telnedex.Enumerations;
using Telnedex.Exceptions;
using Telnedex.Extensions;
using Telnedex.Model;
using Telnedex.Structs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Telnedex.Cmb
{
    public abstract class CmbOperations
    {
        protected const String WrittenByComment = "Written by ZalneVik Print!!!!!";

        static readonly Vector EmptyVector = new Vector(0, 0);
        protected const CmbMergeMethod mergeMethod = CmbMergeMethod.CmbMergeDefault;

        public abstract ICmbInfo GetCmbInfo(string cmbPath, bool includeContours);

        public abstract void ResetLayerInfo();
        public abstract GeneratePurgePartResponse MakeSacrificeCMB(string cmbTemplatePath, int numLayers,
            double sliceHeight, double zFirstLayer, double zSecondLayer, double zShrink, double firstLayerBeadArea,
            int towerType, int towerHeight, bool supportOnlyFirstLayer, bool supportOnEveryLayer, int towerSupportHeight);

        public abstract GeneratePurgePartResponse MakeMultiExtruderTowerCmb(string parametersFile, string[] packCmbList, int towerHeightType);

        public abstract bool GetCompatibilityAndExtruders(string[] packCmbList, int numCmbsInPack, out List<ExtruderInfo> extruders);


        protected abstract int findTopMaterialChangeFromCmbChar(string filePath,
            out double ZFirstLayer, out double zSecondLayer, out double zShrink, out double firstLayerBeadArea, bool fullHeightSacPart, int maxLayers);

        public abstract int[] GetLayerMaterialFlags(int maxLayers);

        protected abstract void InitLayerInfo(int maxLayers);

        protected abstract void setLayerMaterialFlags(int[] layerFlags, int maxlayers);

        public abstract bool IsSeparateSacTowerBaseSupported(PrinterType type);

        public abstract bool ShouldUseSeparateBaseForSacTower(PrinterType type, double zHeight, double towerHt, String partMaterial);

        protected abstract void FindSacrificeCMBTemplatesInternal(String printertype, String partMaterial, double zHeight, double towerHt, CmbTowerType towerType, out String towerFilePath, out String towerBaseFilePath, out bool separateBase, out bool preserveSourceBeadModes, int numLayers);

        //returns archive of files specified in the placementInfo array, metadata and image data
        public abstract MergeCmbsResponse MergeCMBs(PrinterType printerType, IEnumerable<PlacementInfo> placementInfo,
                                          double partGutter, PlacementInfo ppInfo, CmbVersion? outputVersion,
                                          string outputFile, DataUrl imageData, int[] zPauses, bool confidential,
                                          string userId, bool cmbLock, string modellerSerialNumber, string controllerSWVersion, bool variableWidth,
                                          BuildEnvelope buildEnvelope, CmbVersion modelerCmbVersion, bool supportsVariableWidthRemnantFill, SimulationInfo simulationInfo
                                         );

        public abstract List<Tuple<int, int>> ValidateSilhouettes(PrinterType printerType, PlacementInfo[] parts,
            BuildEnvelope buildEnvelope, double partGutter);

        public abstract void SetPrinterTypeForPacking(PrinterType printerType, BuildEnvelope buildEnvelope, double partGutter);

        public abstract int[] getCmbZPauses(String cmbFilename);

        public abstract CmbImageList GetCmbImageList(String cmbFilename);

        /// <summary>
        /// Extent is the bounding-box width or depth plus the offset, so the box's own minimum is
        /// not counted. Example: width 30, xOffset 200 and buildVolumeWidth 220 give maxX 230,
        /// which throws.
        /// </summary>
        protected void ValidatePurgePartPlacement(BuildEnvelope buildEnvelope, String cmbFilename, double xOffset, double yOffset)
        {
            var cmbInfo = GetCmbInfo(cmbFilename, false);

            var maxX = cmbInfo.BoundingBox.max.x - cmbInfo.BoundingBox.min.x + xOffset;
            var maxY = cmbInfo.BoundingBox.max.y - cmbInfo.BoundingBox.min.y + yOffset;
                        
            if (xOffset < 0 || maxX > buildEnvelope.buildVolumeWidth)
            {
                throw new BuildLimitException("Purge part won't fit in tray in X dimension");
            }
            // Outside the main depth a part can still pass when the envelope has tab info: it must
            // start at or beyond depth plus tab gutter and end within depth plus gutter plus tab
            // depth. Example: depth 250, gutter 5, tab depth 20; yOffset 260 with part depth 10
            // ends at 270, within 275, and passes, while yOffset 250 throws.
            if (yOffset < 0 || maxY > buildEnvelope.buildVolumeDepth)
            {
                if (buildEnvelope.tabInfo == null || maxY > buildEnvelope.buildVolumeDepth + buildEnvelope.tabInfo.gutter + buildEnvelope.tabInfo.depth ||  yOffset < buildEnvelope.buildVolumeDepth + buildEnvelope.tabInfo.gutter)
                {
                    throw new BuildLimitException("Purge part won't fit in tray in Y dimension");
                }              
            }
        }


        /// <summary>
        /// Lays parts side by side along X and returns the point just past them. Each part adds its
        /// bounding-box width, its own X offset and the envelope's X gutter, while Y is the largest
        /// part Y offset. Example: widths 40 and 60 with X offsets 0 and 5 and gutterX 10 give
        /// 40+0+10+60+5+10 = 125. An empty list returns (0, 0).
        /// </summary>
        public Vector CalculatePurgePartPlacement(IEnumerable<PlacementInfo> placementInfo, BuildEnvelope buildEnvelope)
        {
            double xOffset = 0, maxY = 0;
            foreach (var part in placementInfo)
            {
                ValidateCmbFile(part.cmbFilePath);
                var info = GetCmbInfo(part.cmbFilePath, false);
                var width = info.BoundingBox.max.x - info.BoundingBox.min.x;
                xOffset += width + part.offsets.x + buildEnvelope.gutterX;
                maxY = Math.Max(maxY, part.offsets.y);
            }

            if (xOffset > buildEnvelope.buildVolumeWidth)
            {
                throw new Exception("Purge part won't fit in tray in X dimension");
            }

            if (maxY > buildEnvelope.buildVolumeDepth)
            {
                throw new Exception("Purge part won't fit in tray in Y dimension");
            }

            return new Vector(xOffset, maxY);
        }

        /// <summary>
        /// Throws FileNotFoundException carrying the path when the file does not exist.
        /// </summary>
        private static void ValidateCmbFile(string cmbFilename)
        {
            if (!File.Exists(cmbFilename))
            {
                throw new FileNotFoundException("Specified CMB file not found", cmbFilename);
            }

            var fileInfo = new FileInfo(cmbFilename);
            if (fileInfo.Length < 0)
            {
                throw new Exception("CMB file has incorrect format");
            }
        }

        /// <summary>
        /// Reads the file's info once and uses that file's own layer count as maxLayers.
        /// </summary>
        public CmbLayerChangeInfo GetCmbLayerInfo(string cmbPath, bool fullHeightSacPart)
        {
            var cmbInfo = GetCmbInfo(cmbPath, false);
            return GetCmbLayerInfo(new Tuple<string, ICmbInfo>(cmbPath, cmbInfo), fullHeightSacPart, cmbInfo.NumLayers);
        }

        /// <summary>
        /// The outputs of FindMaxChangeLevel are written straight into the result's fields through
        /// the out arguments.
        /// </summary>
        public CmbLayerChangeInfo GetCmbLayerInfo(Tuple<string, ICmbInfo> cmbTuple, bool fullHeightSacPart, int maxLayers)
        {
            var result = new CmbLayerChangeInfo();
            result.cmbInfo = cmbTuple.Item2;
            result.cmbPath = cmbTuple.Item1;
            result.maxChangeLayer = FindMaxChangeLevel(cmbTuple, fullHeightSacPart,
                out result.sliceHeight,
                out result.zFirstLayer,
                out result.zSecondLayer,
                out result.zShrink,
                out result.firstLayerBeadArea,
                out result.layerMaterialCounts,
                maxLayers);
            return result;
        }

        //returns the layer number where the support element primitive does not extend into the part (i.e., the highest transition level +1)
        public int FindMaxChangeLevel(Tuple<string, ICmbInfo> cmbTuple, bool fullHeightSacTower, out double sliceHeight, out double zFirstLayer, out double zSecondLayer, out double zShrink, out double firstLayerBeadArea, out int[] layerMaterialCounts, int maxLayers)
        {
            var cmbInfo = cmbTuple.Item2;
            var filePath = cmbTuple.Item1;
            // Slice height comes from the file info, not from the layer scan.
            sliceHeight = cmbInfo.SliceHeight;
            
            // InitLayerInfo runs before the scan and GetLayerMaterialFlags after it, so the
            // returned counts come from state prepared for maxLayers and filled by this file's
            // scan.
            InitLayerInfo(maxLayers);
            var layer = findTopMaterialChangeFromCmbChar(filePath, out zFirstLayer, out zSecondLayer, out zShrink, out firstLayerBeadArea, fullHeightSacTower, maxLayers);
            layerMaterialCounts = GetLayerMaterialFlags(maxLayers);
            return layer;
        }

        /// <summary>
        /// The array must hold at least two ints per layer: maxLayers 10 needs length 20 or more. A
        /// null or shorter array, or a maxLayers of zero or less, returns false without calling
        /// InitLayerInfo.
        /// </summary>
        public bool SetLayerMaterialFlags(int[] layerMaterialCounts, int maxLayers)
        {
            if (maxLayers > 0 &&
                layerMaterialCounts != null &&
                layerMaterialCounts.Length >= maxLayers * 2)
            {
                InitLayerInfo(maxLayers);
                setLayerMaterialFlags(layerMaterialCounts, maxLayers);
                return true;
            }

            return false;
        }

        public void FindSacrificeCMBTemplates(PrinterType type, String partMaterial, double zHeight, double towerHt, CmbTowerType towerType, out String towerFilePath, out String towerBaseFilePath, out bool separateBase, out bool preserveSourceBeadModes, int numLayers)
        {
            // Converts the printer type to its name before the subclass lookup.
            FindSacrificeCMBTemplatesInternal(type.Name(), partMaterial, zHeight, towerHt, towerType, out towerFilePath, out towerBaseFilePath, out separateBase, out preserveSourceBeadModes, numLayers);
        }

        /// <summary>
        /// Lists the tower templates a printer can use across the given height limits. Returns null
        /// when the printer has no purge part or when no tower entry was collected.
        /// </summary>
        public PurgePartData GetPurgePartData(PrinterType type, double[] sacTowerHeightLimits, string partMaterial, double zHeight, CmbTowerType towerType)
        {
            if (!type.SupportsPurgePart())
            {
                return null;
            }
            var printerName = type.Name();
            var defaultTowerType = type.DefaultTowerType();
            // A tower type of zero passes this check; any other value must equal the printer's
            // default tower type.
            if (((int)towerType != 0) && (towerType != defaultTowerType))
            {
                throw new System.ArgumentException("Invalid tower type is used for:" + type.ToString()
                        + " default:" + defaultTowerType.ToString() + " actual:" + towerType.ToString()
                        + " material: " + partMaterial);
            }
            PurgePartData result = new PurgePartData();
            if (type != PrinterType.tarpon1)
            {
                foreach (double towerHt in sacTowerHeightLimits)
                {
                    String towerFilePath, towerBaseFilePath;
                    bool separateBase;
                    bool preserveSourceBeadModes;
                    // Passes -1 for numLayers.
                    FindSacrificeCMBTemplatesInternal(printerName, partMaterial, zHeight, towerHt, towerType, out towerFilePath, out towerBaseFilePath, out separateBase, out preserveSourceBeadModes, -1);
                    // With a separate base, the base file is the one checked, named and measured.
                    var fileName = (separateBase) ? towerBaseFilePath : towerFilePath;
                    if (!File.Exists(fileName))
                    {
                        throw new System.ArgumentException("Missing sac tower definition for Printer type:" + type.ToString()
                            + " partMaterial: " + partMaterial
                            + " separateBase:" + separateBase.ToString()
                            + " limit:" + towerHt.ToString()
                            + " towerBase:" + towerBaseFilePath
                            + " towerFile:" + towerFilePath);
                    }
                    var towerName = Path.GetFileNameWithoutExtension(fileName);
                    var towerSize = GetCmbInfo(fileName, false).BoundingBox.Size();
                    // An entry is added when its name is new, or when the first entry with that
                    // name has a different size under TowerSizeComparer. Both lists are always
                    // added to together, so towerName[i] pairs with towerSize[i].
                    var towerIndex = result.towerName.FindIndex(name => PurgePartData.TowerNameComparer.Equals(towerName, name));
                    if (towerIndex < 0 || !PurgePartData.TowerSizeComparer.Equals(towerSize, result.towerSize[towerIndex]))
                    {
                        result.towerName.Add(towerName);
                        result.towerSize.Add(towerSize);
                    }
                }
            }
            else
            {
                // tarpon1 skips the template search and gets one fixed tower entry, at index 0,
                // with a constant size.
                result.towerIndex = 0;
                result.towerName.Add("MultiextruderPurgeTower");
                result.towerSize.Add(new Vector(4, 1.925));
            }
            // For example, an empty sacTowerHeightLimits array leaves the lists empty and yields
            // null.
            return (result.towerName.Count < 1) ? null : result;
        }

        /// <summary>
        /// A requested version newer than the modeler's is cut back to the modeler's, unless
        /// variable width and remnant fill are both on; in that case it is only capped at
        /// MaxVWRFVersion. A null request stays null. The return is false whenever the modeler
        /// lacks image support. Otherwise the possibly clamped version decides, and no version
        /// gives true.
        /// </summary>
        public static bool DetermineCmbOptions(ref CmbVersion? outputVersion, bool variableWidth, CmbVersion modelerCmbVersion, bool supportsVariableWidthRemnantFill)
        {
            if (outputVersion.HasValue && outputVersion.Value.CompareTo(modelerCmbVersion) > 0)
            {
                if (variableWidth && supportsVariableWidthRemnantFill)
                {
                    if (outputVersion.Value.CompareTo(CmbVersion.MaxVWRFVersion) > 0)
                    {
                        outputVersion = CmbVersion.MaxVWRFVersion;
                    }
                }
                else
                {
                    outputVersion = modelerCmbVersion;
                }
            }

            if (modelerCmbVersion.SupportsCMBImages)
            {
                if (outputVersion.HasValue)
                {
                    return outputVersion.Value.SupportsCMBImages;
                }
                return true;
            }

            return false;
        }
    }
}
