/*
 * Builds purge or sacrificial tower CMBs for a set of source CMBs by driving a CmbOperations
 * instance. GenerateTower sets the packing printer type and resets layer info, then reads each
 * source's info and layer changes against the tallest layer count. It picks the source with the
 * largest figure as the template, sums all per-layer material counts, loads them back with
 * SetLayerMaterialFlags and finally calls MakeSacrificeCMB. Multi-extruder towers and extruder
 * lists go straight to the operations object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Telnedex.Extensions;
using Telnedex.Model;

namespace Telnedex.Cmb
{
    public static class CmbTowerOperations
    {
        private static readonly Logger Log = LogManager.GetLogger("CmbTowerOperations");


        public static GeneratePurgePartResponse GenerateTower(CmbOperations apiCmb, PrinterType printerType, BuildEnvelope buildEnvelope,
            double packGutter, string[] cmbFileSources, CmbTowerType towerType, CmbTowerHeight towerHeight, bool supportOnEveryLayer, CmbTowerSupportHeight towerSupportHeight)
        {
            // A zero tower type or height, or an empty source list, returns null before the
            // operations object is touched.
            if (towerType == 0 || towerHeight == 0 || cmbFileSources.Length == 0)
                return null;

            apiCmb.SetPrinterTypeForPacking(printerType, buildEnvelope, packGutter);
            apiCmb.ResetLayerInfo();

            var cmbInfos = cmbFileSources.Select(cmbFileSource => new Tuple<string, ICmbInfo>(cmbFileSource, apiCmb.GetCmbInfo(cmbFileSource, false))).ToArray();

            // The largest layer count among the sources; every layer-info call uses it. Example:
            // sources with 120 and 80 layers give 120.
            var maxLayers = cmbInfos.Aggregate(0, (curMax, info) => Math.Max(curMax, info.Item2.NumLayers));
            var fullHeightSacTower = towerHeight == CmbTowerHeight.Full;
            var layerInfos = cmbInfos.Select(cmbTuple => apiCmb.GetCmbLayerInfo(cmbTuple, fullHeightSacTower, maxLayers)).ToArray();

            //aggregate info to unified change description, we'll need it for tower generation
            var maxInfo = layerInfos.GetMax(info => fullHeightSacTower ? info.FlagsCount : info.maxChangeLayer);

            //calculate count of layers to be processed
            int maxChangeLayer = (fullHeightSacTower) ? maxLayers : Math.Min(maxLayers, maxInfo.maxChangeLayer + 1);
            // Full-height towers span all maxLayers; otherwise the tower ends one layer past the
            // chosen source's highest change, capped at maxLayers. Example: maxLayers 120 with
            // maxChangeLayer 45 gives 46. A result of zero or less is logged and returns null.
            if (maxChangeLayer <= 0)
            {
                Log.Warn("No maxChangeLayer trying to GenerateTower for:" + printerType.ToString() +
                    " cmbs:" + string.Join(", ", cmbFileSources) +
                    " Type:" + towerType.ToString() +
                    " Height:" + towerHeight.ToString() +
                    " maxChangeLayer" + maxChangeLayer.ToString() +
                    " SupportHeight:" + towerSupportHeight.ToString());
                return null;
            }
            //size of changes descriptions array
            int maxcount = Math.Max(maxChangeLayer, maxLayers) * 2;
            // Two ints per layer, matching the length SetLayerMaterialFlags checks: 46 and 120
            // give 240 entries.
            int[] layerMaterialCounts = new int[maxcount];

            foreach (var info in layerInfos)
            {
                Accumulate(layerMaterialCounts, info.layerMaterialCounts);
            }

            // A failed load is only logged; the tower is still generated.
            if (!apiCmb.SetLayerMaterialFlags(layerMaterialCounts, maxChangeLayer))
            {
                Log.Warn("Failed to set flags GenerateTower for:" + printerType.ToString() +
                    " cmbs:" + string.Join(", ", cmbFileSources) +
                    " Type:" + towerType.ToString() +
                    " Height:" + towerHeight.ToString() +
                    " maxChangeLayer:" + maxChangeLayer.ToString() +
                    " maxSize:" + maxcount.ToString() +
                    " SupportHeight:" + towerSupportHeight.ToString());
            }

            var cmbInfo = maxInfo.cmbInfo;

            // First-layer-only support is chosen for Dorado printer types whose chosen source uses
            // QSR or SR30 support material.
            var supportOnlyFirstLayer = PrinterCategory.DoradoPrinterTypes.Contains(printerType) && (cmbInfo.SupportMaterial.Equals("QSR") || cmbInfo.SupportMaterial.Equals("SR30"));
           
            var purgePartResponse = apiCmb.MakeSacrificeCMB(maxInfo.cmbPath, maxChangeLayer, maxInfo.sliceHeight, maxInfo.zFirstLayer,
                maxInfo.zSecondLayer, maxInfo.zShrink,
                maxInfo.firstLayerBeadArea, (int)towerType, (int)towerHeight, supportOnlyFirstLayer, supportOnEveryLayer, (int)towerSupportHeight);


            // Success is logged only when diagnostics exist and the first one is not an error; the
            // response is returned either way.
            if (purgePartResponse.diagnostic_info.Count > 0 && DiagnosticInfoSeverity.SEVERITY_ERROR != purgePartResponse.diagnostic_info[0].severity)
            {
                // The second layer sits at zSecondLayer and each later layer adds one slice.
                // Example: 0.5, 46 layers and slice 0.25 give 0.5 + 44 × 0.25 = 11.5.
                var towerZHeight = maxInfo.zSecondLayer + (maxChangeLayer - 2) * maxInfo.sliceHeight;
                Log.Info("Generated tower for:" + printerType.ToString() +
                    " cmbs: " + string.Join(", ", cmbFileSources) +
                    " Type: " + towerType.ToString() +
                    " Height: " + towerHeight.ToString() +
                    " Height: " + towerZHeight.ToString()
                    + " Path:" + purgePartResponse.filepath
                    + " SupportHeight:" + towerSupportHeight.ToString());
            }
            return purgePartResponse;
        }

        public static GeneratePurgePartResponse GenerateMultiExtruderTower(CmbOperations apiCmb, PrinterType printerType, string parametersFile, string[] cmbFileSources, CmbTowerHeight towerHeight)
        {
            var purgeTowerResponse = apiCmb.MakeMultiExtruderTowerCmb(parametersFile, cmbFileSources, (int)towerHeight);
            if (purgeTowerResponse.diagnostic_info.Count > 0 && DiagnosticInfoSeverity.SEVERITY_ERROR != purgeTowerResponse.diagnostic_info[0].severity)
            {
                Log.Info("Generated multi-extruder tower for:" + printerType.ToString() +
                    " cmbs: " + string.Join(", ", cmbFileSources) +
                    " Height: " + towerHeight.ToString()
                    + " Path:" + purgeTowerResponse.filepath);
            }
            return purgeTowerResponse;
        }

        public static List<ExtruderInfo> GetExtruderList(CmbOperations apiCmb, PrinterType printerType, string[] cmbFileSources)
        {
            var extruders = new List<ExtruderInfo>();
            // The compatibility result is discarded; only the extruder list from the out parameter
            // is returned.
            apiCmb.GetCompatibilityAndExtruders(cmbFileSources, cmbFileSources.Length, out extruders);

            return extruders;
        }

        /// <summary>
        /// Adds one source's counts into the total element by element. A null array is skipped, and
        /// entries beyond the total's length are dropped.
        /// </summary>
        private static void Accumulate(int[] layerMaterialCounts, int[] lFlags)
        {
            if (lFlags == null)
                return;

            var length = Math.Min(layerMaterialCounts.Length, lFlags.Length);

            for (int lx = 0; lx < length; lx++)
            {
                layerMaterialCounts[lx] += lFlags[lx];
            }
        }

    }
}
