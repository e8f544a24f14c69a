/*
 * Holds a fixed set of print and slicing preferences as one data object, built in one of three
 * ways. The parameterless constructor assigns explicit defaults. The long constructor copies each
 * positional argument into its property. The copy constructor reads every property of another
 * instance and forwards them through the long one. No argument is checked or clamped, and since
 * every property is a value type or a string, a copy shares no mutable state with its source.
 */
namespace PJService.Data.Messages
{
    /// <summary>
    /// Defaults turn every option off, with DentalTraySizeInPercent at 100 and slicerID eOriginal;
    /// SupportGridMaterial stays null.
    /// </summary>
    public class UserDefinedPreferences
    {
        /// <summary>
        /// Each property gets an explicit default here, even where it equals the type default, so
        /// the starting state can be read in one place.
        /// </summary>
        public UserDefinedPreferences()
        {
            // The properties with private setters cannot be changed after construction, so only
            // another constructor can replace these defaults.
            AllowGlossyThickening = false;
            IsGridShiftForEmbeddedEnabled = false;
            IsGridShiftForSlicerEnabled = false;
            IsWaveSmoothingEnabled = 0;
            slicerID = eSlicerType.eOriginal;
            UseKatanaEstimation = false;
            UseKatanaValidatePlacement = false;
            UvSettingForBulkyClearTexturesModels = false;
            MinimumDelayBetweenSlicesInSeconds = 0;
            UseAdjustedSupport = false;
            NoCarpetAndPedestal = false;
            ChangeZDimension = false;
            AdhesiveCarpetThickness = 0.0f;
            // Starts as an empty string, while SupportGridMaterial starts as null, so code reading
            // the two defaults must handle both empty and null.
            AdhesiveCarpetMaterial = "";
            EnableMixedColorCore = false;
            UseDentalOptimization = false;
            // The only default that is not zero or false: a tray size of 100 percent.
            DentalTraySizeInPercent = 100;
            DentalOptimizationOuterRadius = 0.0f;
            DentalOptimizationRingWidth = 0.0f;
            UseBlueNoiseDithering = false;
            UseSimplifier = false;
            UseThinAreaColorCorrection = false;
            UseLabels = false;
            SaveDacImage = false;
            RectTrayDZ = false;
            UseExactClosestPoint = false;
            UseDacCPUSlicing = false;
        }

        /// <summary>
        /// Copy constructor; the order of arguments must match the long constructor's parameter
        /// order exactly, since many are the same type and a swap would still compile.
        /// </summary>
        public UserDefinedPreferences(UserDefinedPreferences other) : this(other.AllowGlossyThickening, other.IsGridShiftForEmbeddedEnabled, other.IsGridShiftForSlicerEnabled, other.IsWaveSmoothingEnabled, other.slicerID, other.UseKatanaEstimation, other.UseKatanaValidatePlacement, other.UvSettingForBulkyClearTexturesModels, other.MinimumDelayBetweenSlicesInSeconds, other.NoCarpetAndPedestal, other.ChangeZDimension, other.AdhesiveCarpetMaterial, other.AdhesiveCarpetThickness, other.SupportGridMaterial, other.UseAdjustedSupport, other.EnableMixedColorCore, other.UseDentalOptimization, other.DentalTraySizeInPercent, other.DentalOptimizationOuterRadius, other.DentalOptimizationRingWidth, other.UseBlueNoiseDithering, other.UseSimplifier, other.UseThinAreaColorCorrection, other.UseLabels, other.SaveDacImage, other.RectTrayDZ, other.UseExactClosestPoint, other.UseDacCPUSlicing)
        {
        }

        /// <summary>
        /// dentalOptimizationOuterWidth sets DentalOptimizationRingWidth.
        /// </summary>
        public UserDefinedPreferences(bool allowGlossyThickening, bool isGridShiftForEmbeddedEnabled, bool isGridShiftForSlicerEnabled, int isWaveSmoothingEnabled, eSlicerType slicerType, bool usekatanaEstimation, bool usekatanaValidatePlacement, bool uvSettingForBulkyClearTexturesModels, int minimumDelayBetweenSlicesInSeconds, bool noCarpetAndPedestal, bool changeZDimension, string adhesiveCarpetMaterial, float adhesiveCarpetThickness, string supportGridMaterial, bool useAdjustedSupport, bool enableMixedColorCore, bool useDentalOptimization, int dentalTraySizeInPercent, float dentalOptimizationOuterRadius, float dentalOptimizationOuterWidth, bool useBlueNoiseDithering, bool useSimplifier, bool useThinAreaColorCorrection, bool useLabels, bool saveDacImage, bool rectTrayDZ, bool useExactClosestPoint, bool useDacCPUSlicing)
        {
            // Values are stored exactly as given: a negative delay, a tray size above 100 or null
            // strings all pass through unchanged.
            AllowGlossyThickening = allowGlossyThickening;
            IsGridShiftForEmbeddedEnabled = isGridShiftForEmbeddedEnabled;
            IsGridShiftForSlicerEnabled = isGridShiftForSlicerEnabled;
            IsWaveSmoothingEnabled = isWaveSmoothingEnabled;
            // The parameter is named slicerType but sets slicerID; the explicit this is not
            // required because the names differ.
            this.slicerID = slicerType;
            UseKatanaEstimation = usekatanaEstimation;
            UseKatanaValidatePlacement = usekatanaValidatePlacement;
            UvSettingForBulkyClearTexturesModels = uvSettingForBulkyClearTexturesModels;
            MinimumDelayBetweenSlicesInSeconds = minimumDelayBetweenSlicesInSeconds;
            NoCarpetAndPedestal = noCarpetAndPedestal;
            ChangeZDimension = changeZDimension;
            AdhesiveCarpetMaterial = adhesiveCarpetMaterial;
            AdhesiveCarpetThickness = adhesiveCarpetThickness;
            // SupportGridMaterial is set only here, so the copy constructor is the only way an
            // instance gets a non-null value other than by calling this constructor directly.
            SupportGridMaterial = supportGridMaterial;
            UseAdjustedSupport = useAdjustedSupport;
            EnableMixedColorCore = enableMixedColorCore;
            UseDentalOptimization = useDentalOptimization;
            DentalTraySizeInPercent = dentalTraySizeInPercent;
            DentalOptimizationOuterRadius = dentalOptimizationOuterRadius;
            DentalOptimizationRingWidth = dentalOptimizationOuterWidth;
            UseBlueNoiseDithering = useBlueNoiseDithering;
            UseSimplifier = useSimplifier;
            UseThinAreaColorCorrection = useThinAreaColorCorrection;
            UseLabels = useLabels;
            SaveDacImage = saveDacImage;
            RectTrayDZ = rectTrayDZ;
            UseExactClosestPoint = useExactClosestPoint;
            UseDacCPUSlicing = useDacCPUSlicing;
        }

        /// <summary>
        /// Properties up to AdhesiveCarpetThickness have private setters and change only through a
        /// constructor; slicerID and the ones after it are settable.
        /// </summary>
        public bool AllowGlossyThickening { get; private set; }
        /// <summary>
        /// These two are declared in the opposite order from the constructor parameters, which take
        /// the embedded flag first; both are bools, so a swapped argument would still compile.
        /// </summary>
        public bool IsGridShiftForSlicerEnabled { get; private set; }
        public bool IsGridShiftForEmbeddedEnabled { get; private set; }
        /// <summary>
        /// An int, despite the flag-style name.
        /// </summary>
        public int IsWaveSmoothingEnabled { get; private set; }
        /// <summary>
        /// Publicly settable despite sitting among private-setter properties, so the slicer choice
        /// can be changed after construction.
        /// </summary>
        public eSlicerType slicerID { get; set; }
        public bool UseKatanaEstimation { get; private set; }
        public bool UseKatanaValidatePlacement { get; private set; }
        public bool UvSettingForBulkyClearTexturesModels { get; private set; }
        /// <summary>
        /// Whole seconds as an int; any value, including a negative one, is accepted.
        /// </summary>
        public int MinimumDelayBetweenSlicesInSeconds { get; private set; }
        public string SupportGridMaterial { get; private set; }
        public string AdhesiveCarpetMaterial { get; private set; }
        public float AdhesiveCarpetThickness { get; private set; }
        /// <summary>
        /// From here on, setters are public, so these can be changed after construction, including
        /// on a copy, without affecting the source instance.
        /// </summary>
        public bool UseAdjustedSupport { get; set; }
        public bool NoCarpetAndPedestal { get; set; }
        public bool ChangeZDimension { get; set; }
        public bool EnableMixedColorCore { get; set; }
        public bool UseDentalOptimization { get; set; }
        public int DentalTraySizeInPercent { get; set; }
        /// <summary>
        /// Declared before DentalOptimizationOuterRadius, but the constructor takes the radius
        /// first; both are floats, so mixing them up would compile silently.
        /// </summary>
        public float DentalOptimizationRingWidth { get; set; }
        public float DentalOptimizationOuterRadius { get; set; }
        public bool UseBlueNoiseDithering { get; set; }
        public bool UseSimplifier { get; set; }
        public bool UseThinAreaColorCorrection { get; set; }
        public bool UseLabels { get; set; }
        public bool SaveDacImage { get; set; }
        public bool RectTrayDZ { get; set; }
        public bool UseExactClosestPoint { get; set; }
        /// <summary>
        /// A new property must be added to the long constructor, the copy constructor's argument
        /// list and the parameterless constructor; otherwise copies drop it and silently fall back
        /// to the type default.
        /// </summary>
        public bool UseDacCPUSlicing { get; set; }
    }
}
