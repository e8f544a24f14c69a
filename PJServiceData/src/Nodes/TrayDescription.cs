using System.Collections.Generic;
using System.Linq;
using PJService.Data.Messages;
using PJService.Data.Printers;

namespace PJService.Data.Nodes
{
    /// <summary>
    /// Tray Description message
    /// </summary>
    public class TrayDescription
    {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TrayDescription()
            : this(string.Empty)
        {
        }

        public TrayDescription(string targetMachineType)
        {
            // An empty targetMachineType is passed straight on when the default constructor is
            // used.
            PrinterDescription = new PrinterDescription(targetMachineType);
            LoadedMaterials = new LoadedMaterials();
            TrayItems = new List<TrayItem>();
            UsedMaterials = new List<string>();
            UsedSupportMaterials = new List<string>();
            UserPreferences = new UserDefinedPreferences();
            automaticPlacementOptions = new AutomaticPlacementOptions();
            Invalid = false;
            ListOfStopSlices = new List<int>();
            smartInsertStops = new List<double>();
            printOnObjectStops = new List<double>();
            TimedLicenseStatus = false;
            // Y inversion for texture coordinates is on by default.
            ShouldInvertY = true;
            IsAccurateEstimation = false;
            useNewDropWeight = false;
            // -1 marks a tray type that has not been set.
            TrayTypeID = -1;
            JobTypeId = string.Empty;
            StartFromAbsolutePos = false;
            AddSupportAsModelMaterial = false;
            NoScaling = false;
            // An empty string means no secondary core material was specified.
            userSecondaryCoreMaterial = string.Empty;
        }

        /// <summary>
        /// Reference properties are shared with this tray rather than copied, so changing a list in
        /// either instance shows in both. Estimate, ListOfStopSlices, TimedLicenseStatus,
        /// ShouldInvertY, IsAccurateEstimation, useNewDropWeight, ReservedMaterialNames and
        /// ModifyProximityDA are not copied; the defaults from the default constructor apply.
        /// </summary>
        public TrayDescription ShallowCopyForEstimationCache()
        {
            return new TrayDescription
            {
                UserPreferences = this.UserPreferences,
                PrinterDescription = this.PrinterDescription,
                LoadedMaterials = this.LoadedMaterials,
                TrayItems = this.TrayItems,
                UsedMaterials = this.UsedMaterials,
                UsedSupportMaterials = this.UsedSupportMaterials,
                automaticPlacementOptions = this.automaticPlacementOptions,
                TrayId = this.TrayId,
                PrinterUid = this.PrinterUid,
                PackParams = this.PackParams,
                Invalid = this.Invalid,
                PackedFilePath = this.PackedFilePath,
                ImportFilePath = this.ImportFilePath,
                TrayTransformationId = this.TrayTransformationId,
                isAgilusConfiguration = this.isAgilusConfiguration,
                userSecondaryCoreMaterial = this.userSecondaryCoreMaterial,
                isGingivotTray = this.isGingivotTray,
                UVRecipeData = this.UVRecipeData,
                smartInsertStops = this.smartInsertStops,
                printOnObjectStops = this.printOnObjectStops,
                isDontCarePrintMode = this.isDontCarePrintMode,
                TrayTypeID = this.TrayTypeID,
                JobTypeId = this.JobTypeId,
                StartFromAbsolutePos = this.StartFromAbsolutePos,
                AddSupportAsModelMaterial = this.AddSupportAsModelMaterial,
                NoScaling = this.NoScaling,
                DeadZoneSpan = this.DeadZoneSpan
            };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the options for the automatic placement.
        /// </summary>
        public AutomaticPlacementOptions automaticPlacementOptions { get; set; }

        /// <summary>
        /// Gets or sets the tray identifier.
        /// </summary>
        /// <value>
        /// The tray identifier.
        /// </value>
        public string TrayId { get; set; }

        /// <summary>
        /// Gets or sets the printer identifier.
        /// </summary>
        /// <value>
        /// The printer identifier.
        /// </value>
        public string PrinterUid { get; set; }

        /// <summary>
        /// Gets or sets the printer description.
        /// </summary>
        public PrinterDescription PrinterDescription { get; set; }

        /// <summary>
        /// Gets or sets the loaded materials.
        /// </summary>
        /// <value>
        /// The loaded materials.
        /// </value>
        public LoadedMaterials LoadedMaterials { get; set; }

        /// <summary>
        /// Gets or sets the tray items.
        /// </summary>
        /// <value>
        /// The tray items.
        /// </value>
        public IList<TrayItem> TrayItems { get; set; }

        /// <summary>
        /// Gets or sets the pack parameters.
        /// </summary>
        /// <value>
        /// The pack parameters.
        /// </value>
        public PackTray PackParams { get; set; }

        /// <summary>
        /// Gets or sets the used materials.
        /// </summary>
        /// <value>
        /// The used materials.
        /// </value>
        public List<string> UsedMaterials { get; set; }

        /// <summary>
        /// Gets or sets the used support materials.
        /// </summary>
        public List<string> UsedSupportMaterials { get; set; }

        /// <summary>
        ///  Gets or sets the reserved material names.
        ///  Currently used only for support materials
        /// </summary>
        public List<string> ReservedMaterialNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription"/> is invalid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if invalid; otherwise, <c>false</c>.
        /// </value>
        public bool Invalid { get; set; }

        /// <summary>
        /// Gets or sets the packed file path.
        /// </summary>
        /// <value>
        /// The packed file path.
        /// </value>
        public string PackedFilePath { get; set; }

        /// <summary>
        /// gets or sets the import file path
        /// </summary>
        public string ImportFilePath { get; set; }

        /// <summary>
        /// Gets or sets the color transformation identifier. default
        /// </summary>
        /// <value>
        /// The color transformation identifier.
        /// </value>
        public string TrayTransformationId { get; set; }

        /// <summary>
        /// Gets or sets the user preferences structure.
        /// </summary>
        /// <value>
        /// The user preferences.
        /// </value>
        public UserDefinedPreferences UserPreferences { get; set; }

        /// <summary>
        /// is it agilus configuration
        /// </summary>
        public bool isAgilusConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the secondary core material if the user changed (and sent us) the default core.
        /// When no secondary core has been specified must be set to empty string ""
        /// </summary>
        public string userSecondaryCoreMaterial { get; set; }

        /// <summary>
        /// is it adhoc dont care mode for printing
        /// </summary>
        public bool isDontCarePrintMode { get; set; }

        /// <summary>
        /// Gets or sets the estimate result.
        /// </summary>
        /// <value>
        /// The estimate result.
        /// </value>
        public EstimateResult Estimate { get; set; }

        /// <summary>
        /// Gets or sets the list slice to Insert Stop.
        /// </summary>
        /// <value>
        /// /The Stope Slices List.
        /// </value>
        public List<int> ListOfStopSlices { get; set; }

        /// <summary>
        /// List of Stop for Smart Insert Stop in meters.
        /// </summary>
        public List<double> smartInsertStops { get; set; }

        /// <summary>
        /// List of Stops for Print -on-Object Stop in meters.
        /// </summary>
        public List<double> printOnObjectStops { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription" /> is machine timed license status.
        /// </summary>
        /// <value>
        ///   <c>true</c> if timed license; otherwise, <c>false</c>.
        /// </value>
        public bool TimedLicenseStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription" /> is gingivot.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is gingivot]; otherwise, <c>false</c>.
        /// </value>
        public bool isGingivotTray { get; set; }

        /// <summary>
        /// Gets or sets the uv recipe data.
        /// </summary>
        /// <value>
        /// The uv recipe data.
        /// </value>
        public IUVRecipeData UVRecipeData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription"/> should Invert Y for texture coordinates.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [invert Y]; otherwise, <c>false</c>.
        /// </value> 
        public bool ShouldInvertY { get; set; }

        /// <summary>
        /// IsAccurateEstimation = adding built-in filling at a lower speed for print time and material estimation
        /// </summary>
        public bool IsAccurateEstimation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription"/> should use New Drop Weight for print time and material estimation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use new drop wight]; otherwise, <c>false</c>.
        /// </value>
        public bool useNewDropWeight { get; set; }

        /// <summary>
        /// Gets or sets the tray's internal typeId (identifying the data-structure, assembly
        /// and (sometimes) the parameters
        /// </summary>
        public int TrayTypeID { get; set; }

        /// <summary>
        /// Gets or sets the job's type Id. MCS uses this to determine specific
        /// post-build procedures (MuCell, HCP, etc.).
        /// </summary>
        public string JobTypeId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TrayDescription">TrayDescription</see>
        /// should start construction from its absolute physical position (as opposed to its merely relative one)
        /// </summary>
        public bool StartFromAbsolutePos { get; set; }

        /// <summary>
        /// If true, do not scale (ignore all scaling and would also set RadioMaterial=true)
        /// . E.g. RSM, flushsupports, ...
        /// </summary>
        public bool NoScaling { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to add regular support materials to the model tray.
        /// If true, then during STL formation stage, support materials should be added into the model tray.
        /// Used for KN1 spline models.
        /// </summary>
        public bool AddSupportAsModelMaterial { get; set; }

        /// <summary>
        /// How much the teeth should be scaled within cups.
        /// </summary>
        public float? DeadZoneSpan { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the whole tray to invalid (gray), with invalid reason propagated only to nodes with a id matching the assembly id.
        /// </summary>
        /// <param name="id">Id of the model node assigned with the invalid reason.</param>
        /// <param name="reason">The reason the model node is invalid.</param>
        public void SetInvalid(string id, string reason)
        {
            // The tray is marked invalid even when no item matches the id.
            Invalid = true;
            if (null != TrayItems)
            {
                // Each item decides for itself whether the id matches it or one of its direct
                // children.
                foreach (var item in TrayItems)
                {
                    item.SetInvalid(id, reason);
                }
            }
        }

        #endregion
    }

    /// <summary>
    ///  Struct that holds materials loaded in the printer at the moment.
    /// </summary>
    public class LoadedMaterials
    {
        #region Constructor

        public LoadedMaterials()
        {
            TrayMaterials = new List<string>();
            TraySupports = new List<string>();
        }

        #endregion

        /// <summary>
        /// Gets or sets the materials in the tray that are not supports.
        /// </summary>
        public ICollection<string> TrayMaterials { get; set; }

        /// <summary>
        /// Gets or sets the supports in the tray.
        /// </summary>
        public ICollection<string> TraySupports { get; set; }

        public string ColorPickerTransformationUniqueId { get; set; }
        public string TransparencyTransformationUniqueId { get; set; }
        public string InputColorProfileFileName { get; set; }
    }

    /// <summary>
    /// Tray Item
    /// </summary>
    public class TrayItem
    {
        #region Constructor

        public TrayItem()
        {
            InvalidReasons = new List<string>();
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets or sets the item's type (Assembly, Stl...). Property created because
        /// most code needs to check the type of the object (observer pattern).
        /// Designer preferred creating a new property rather than use interface derivatives and polymorhism.
        /// </summary>
        public eTrayItemType Type
        {
            get
            {
                // An item with children, or with no model URL, counts as an assembly whatever its
                // URL says.
                if ((Children != null && Children.Any()) || string.IsNullOrEmpty(ModelUrl))
                {
                    return eTrayItemType.eAssembly;
                }

                // Extensions are compared case-insensitively, so "model.STL" is treated as an STL.
                string modelUrlLower = ModelUrl.ToLower();

                if (modelUrlLower.EndsWith(".stl"))
                {
                    return eTrayItemType.eStl;
                }

                if (modelUrlLower.EndsWith(".wrl"))
                {
                    return eTrayItemType.eVrml;
                }

                if (modelUrlLower.EndsWith(".gcvf"))
                {
                    return eTrayItemType.eGcvf;
                }
                // Any other extension, including one with no dot, yields eUnknown.
                return eTrayItemType.eUnknown;
            }
        }

        /// <summary>
        /// Identifier assigned by CDM batcher; the relation between a mesh element in CDM's STL
        /// formatter and the Id that batcher publishes to C&amp;P consumers
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        public string ModelUrl { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// name provided by the consumer to the batcher so that it's reflected
        /// in STL meta data. This should eventually be the only Name, but for now
        /// it's voluntary, and we normally receive it on PackTray messages
        /// </summary>
        public string OrigName { get; set; }
        public float[][] Matrix { get; set; }
        public string Material { get; set; }
        public string VrmlObMaterial { get; set; }
        public Coating Coating { get; set; }
        public ShoreAData ShoreAData { get; set; }
        public AgilusData AgilusData { get; set; }
        public string Finish { get; set; }
        public string SupportOption { get; set; }
        public double? HollowThickness { get; set; }
        public int? OverlapPriority { get; set; }
        public bool HighPriority { get; set; }

        public int? PriorityType { get; set; }
        /// <summary>
        /// Only the constructor replaces this list, so it is never null on a constructed item.
        /// </summary>
        public List<string> InvalidReasons { get; private set; }
        public string GridStyle { get; set; }
        public bool IsRotationLocked { get; set; }
        public bool IsSeparable { get; set; }
        public bool NeedsTransformation { get; set; }

        public bool DoPedestal { get; set; }
        public string BloodVesselMaterialName { get; set; }
        public string FunctionalDMFileName { get; set; }
        public float? BloodVesselMaximalThickMM { get; set; }
        public uint? BloodVesselARGBColorOfMaximalThick { get; set; }

        public eCoreOptions DoVolumePrint { get; set; }
        public string ClearCoatingMaterialName { get; set; }
        public float? ClearCoatingThickMM { get; set; }

        public string TransparentVrmlCoreMaterial { get; set; }

        public DapData DapData { get; set; }

        public string ModelType { get; set; }

        public string ImportedDapAdmFileName { get; set; }

        public string GingivaTexture { get; set; }

        public string ToughOneCore { get; set; }

        /// <summary>
        /// Children is a public field that can be set to null, so the code guards every use.
        /// </summary>
        public List<TrayItem> Children = new List<TrayItem>();

        public LongBoneData LongBoneData { get; set; }

        public float? ModelDepth { get; set; }

        public uint? PartialBoneOpenEndARGBColor { get; set; }

        public bool? LockPosition { get; set; }

        public bool? NoPedestalNoCarpet { get; set; }

        public bool? IsGlassLike { get; set; }

        public bool? IsLabel { get; set; }

        public bool? IsTranslucent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the model S/S is Non-Radio though material.
        /// </summary>
        /// <value>
        /// Tri-state: true if the model material is radio material; false if non-radio; null if the radio
        /// material state is undefined or derived by some other means.
        /// </value>
        public bool? RadioMaterial { get; set; }

        public bool? ReCalculateGlassLikeCoefficients { get; set; }

        public bool? TreatVRMLasSTL { get; set; }

        public float? SecondaryCoreThickness { get; set; }

        public float? DisplacementMultiplier { get; set; }

        public float? DisplacementBias { get; set; }

        public bool? FlexTouch { get; set; }

        public bool? SmartFlexTouch { get; set; }

        public bool? OffsetEnableDAP { get; set; }

        public OverrideMaterialParameters OverrideMaterialParameters
        {
            get;
            set;
        }

        public AirVoidsOptions AirVoidsOptions
        {
            get;
            set;
        }

        /// <summary>
        /// A bunch of parameters regarding our dental aesthetic effects.
        /// </summary>
        public DentalAestheticParams DentalAestheticParams
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the DA effect epuipments on the in-tray models are activated to be rendered to the models,
        /// while the settings won't change at all including the color and dimensions.
        /// Determine whether the DA rendering will be performed to the models.
        /// </summary>
        public bool ModifyProximityDA
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the item or his children to invalid (gray color).
        /// </summary>
        /// <param name="id">Id to set as invalid.</param>
        /// <param name="reason">The reason for invalidating the node.</param>
        public void SetInvalid(string id, string reason)
        {
            // The item matches when the id is its own or that of a direct child; deeper
            // descendants do not trigger it.
            if (id == Id || (Children != null && Children.Any(x => x.Id == id)))
            {
                if (Children != null)
                {
                    // Each child is passed its own id, so every child, and recursively all its
                    // children, records the reason.
                    Children.ForEach(i => i.SetInvalid(i.Id, reason));
                }

                // Reasons add up, so invalidating the same item twice stores the reason twice.
                InvalidReasons.Add(reason);
            }
        }

        #endregion
    }

    public class Coating
    {
        public string Material;
        public double Thickness;
    }

    public class ShoreAData
    {
        /// <summary>
        /// In case the shore a0 was not calculated do to internal interpolation problem a Material will be chosen.
        /// </summary>
        public string Material;
        /// <summary>
        /// When the shore a0 calculation succeeds the value of the explicit shore a0
        /// </summary>
        public int ShoreAValue;
    }

    public class AgilusData
    {
        /// <summary>
        /// A rigid material to replace the Digital Material  of the item.
        /// </summary>
        public string RigidMaterial;
        /// <summary>
        /// desired rigid value in percentage.
        /// </summary>
        public int RigidValue;
    }

    public class AirVoidsOptions
    {
        public double PolesDiameter
        {
            get;
            set;
        }

        public double PolesPitch
        {
            get;
            set;
        }

        public double InclineAngle
        {
            get;
            set;
        }

        public double SideWallThickness
        {
            get;
            set;
        }

        public double UpperWallThickness
        {
            get;
            set;
        }

        public double LowerWallThickness
        {
            get;
            set;
        }
    }

    public class DapData
    {
        public string id;
        public string family;
        public string element;
        public string modifierValue;
        public string modifierMaterialName;

        public DapData()
        {
        }

        public DapData(string id, string family, string element, string modifierValue, string modifierMaterialName)
        {
            this.id = id;
            this.family = family;
            this.element = element;
            this.modifierValue = modifierValue;
            this.modifierMaterialName = modifierMaterialName;
        }
    }

    /// <summary>
    /// Long-bone properties of a model.
    /// Used to place carpet in the bottom, if relevant depending on exact model properties. 
    /// </summary>
    public class LongBoneData
    {
        public float[] LongAxisDir;
        public float Length;
        public float[] PlanePoint;

        public LongBoneData()
        {
        }

        public LongBoneData(float[] AxisDir, float length, float[] planePoint)
        {
            this.LongAxisDir = AxisDir;
            this.Length = length;
            this.PlanePoint = planePoint;
        }
    }

    public class OverrideMaterialParameters
    {
        public int MaterialForScaling;
    }

    public class DentalAestheticParams
    {
        public DentalAestheticParams()
        {
        }

        /// <summary>
        /// Samples are considered as 100% translusency once the height is higher or equal to this value.
        /// </summary>
        public double ZeroTranslusencyHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Translusency is considered as 0%(same as it would be without modifying it) once the height is lower or equal to the bottom level.
        /// The bottom level
        /// </summary>
        public System.Collections.Generic.Dictionary<string, float> TranslusencyComposition
        {
            get;
            set;
        }

        /// <summary>
        /// Samples are considered as 100% darkened once the height is lower or equal to this value.
        /// </summary>
        public double DarkeningTopHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Darkening is considered as 0%(same as it would be without modifying it) once the height is higher or equal to the top level.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, float> DarkeningComposition
        {
            get;
            set;
        }

        public int InjectMamelons
        {
            get;
            set;
        }

        public double MamelonsCutHeight
        {
            get;
            set;
        }

        public double MamelonsWidthMargin
        {
            get;
            set;
        }

        public double MamelonsHeightMargin
        {
            get;
            set;
        }

        public double MamelonsDepthMargin
        {
            get;
            set;
        }

        public double MamelonsMergeHeight
        {
            get;
            set;
        }

        public double MamelonsIntensity
        {
            get;
            set;
        }

        public double MamelonsBottom
        {
            get;
            set;
        }
    }
}
