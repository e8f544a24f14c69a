/*
 * Describes a tray result with its id, its items keyed by item id, resins and supports, and many
 * print settings held as public fields and properties. The constructor builds the child dictionary
 * and creates the stop lists, the missing-file list and the UV recipe as empty objects, so these
 * are not null on creation. Members marked ScriptIgnore are left out by JavaScriptSerializer.
 */
using PJService.Data.Materials;
using PJService.Data.Nodes;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace PJService.Data.Messages
{
    public class TrayNodeResult
    {
        public TrayNodeResult() : this(string.Empty, new List<TrayItem>()) { }

        public TrayNodeResult(string id, IEnumerable<TrayItem> items)
        {
            this.Id = id;
            // ToDictionary throws on a duplicate item id or a null items sequence. The dictionary
            // is a new collection, so later changes to the items sequence do not reach it.
            Children = items.ToDictionary(x => x.Id, y => y);
            MissingFiles = new List<string>();
            ListOfStopSlices = new List<int>();
            smartInsertStops = new List<double>();
            printOnObjectStops = new List<double>();
            // The recipe starts with an empty slice list and a scan configuration whose left and
            // right LED intensities are 0. The recipe id and name stay null.
            UVRecipeData = new IUVRecipeData { SliceConfig = new List<ISliceConfig>(), ScanConfig = new IScanConfig() };
            UVRecipeData.ScanConfig.ledIntensity = new ILedIntensity();
            UseExactClosestPoint = false;
            UseWoodgrainReduction = false;
        }

        public string Id { get; set; }
        public Dictionary<string, TrayItem> Children { get; set; }
        public IEnumerable<Material> Resins;
        public IEnumerable<Support> SupportResins;
        public string ColorPickerTransformationUniqueId;
        public string TextureTransformationUniqueId;
        public string TransparencyTransformationUniqueId;
        /// <summary>
        /// Excluded from JavaScriptSerializer output, as are the next three fields.
        /// </summary>
        [ScriptIgnore]
        public int MachineTypeId;
        [ScriptIgnore]
        public IEnumerable<string> ResinNames;
        [ScriptIgnore]
        public IEnumerable<string> SupportNames;
        [ScriptIgnore]
        public IEnumerable<string> MissingFiles;
        public int MinimumDelayBetweenSlices;
        public bool UseBlueNoiseDithering { get; set; }
        public bool IsThinAreaColorCorrection { get; set; }
        public bool UseLabels { get; set; }
        public bool UvSettingForBulkyClearTextureModels;
        public int WaveSmoothing;
        public string SupportGridMaterial;
        public int PrintMode;
        public bool NoCarpetAndPedestal;
        public bool ChangeZDimension;
        public List<int> ListOfStopSlices { get; set; }
        public List<double> smartInsertStops { get; set; }
        public List<double> printOnObjectStops { get; set; }
        public bool IsOptimizedDental;
        public int DentalTraySizeInPercent;
        public int TrayTypeID { get; set; }
        public string AdhesiveCarpetMaterial { get; set; }
        public float AdhesiveCarpetThickness { get; set; }
        public string JobTypeId { get; set; }
        public string InputColorProfileFileName;
        public IUVRecipeData UVRecipeData { get; set; }
        public bool StartFromAbsolutePos { get; set; }
        public bool NoScaling { get; set; }
        public bool UseExactClosestPoint { get; set; }
        public bool UseWoodgrainReduction { get; set; }
    }
}
