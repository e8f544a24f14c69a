/*
 * Json.NET models in the Origin namespace: per-layer print overrides, material and model records,
 * jobs and their print-time estimate request, user profiles with access flags, login credentials,
 * and printer configuration. Most properties map one-to-one to a JSON key through JsonProperty.
 * The main variations are nullable overrides that drop out of serialized output while unset,
 * DataAnnotations Required markers on the estimate request, and converters on some printer
 * settings that receive extra constructor arguments.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeRio.Models.Origin
{
    /// <summary>
    /// LayerIndex is a plain int with no ignore setting, so it is written even when 0; every other
    /// field is nullable and, under NullValueHandling.Ignore, is left out while null. A payload
    /// therefore carries only the settings actually overridden: setting just LayerIndex = 3 and
    /// Speed = 2.5 serializes to the layerIndex and speed keys alone.
    /// </summary>
    public class LayerOverrides
    {
        [JsonProperty("layerIndex")]
        public int LayerIndex { get; set; }

        [JsonProperty("acceleration", NullValueHandling = NullValueHandling.Ignore)]
        public float? Acceleration { get; set; }

        [JsonProperty("advancementDelay", NullValueHandling = NullValueHandling.Ignore)]
        public float? AdvancementDelay { get; set; }

        [JsonProperty("approachTailDistance", NullValueHandling = NullValueHandling.Ignore)]
        public float? ApproachTailDistance { get; set; }

        [JsonProperty("approachTailSpeed", NullValueHandling = NullValueHandling.Ignore)]
        public float? ApproachTailSpeed { get; set; }

        [JsonProperty("exposureDelay", NullValueHandling = NullValueHandling.Ignore)]
        public float? ExposureDelay { get; set; }

        [JsonProperty("exposureDuration", NullValueHandling = NullValueHandling.Ignore)]
        public float? ExposureDuration { get; set; }

        [JsonProperty("layerThickness", NullValueHandling = NullValueHandling.Ignore)]
        public float? LayerThickness { get; set; }

        [JsonProperty("edgeBuildingCompensation", NullValueHandling = NullValueHandling.Ignore)]
        public float? EdgeBuildingCompensation { get; set; }

        [JsonProperty("pressureDuration", NullValueHandling = NullValueHandling.Ignore)]
        public float? PressureDuration { get; set; }

        [JsonProperty("printMode", NullValueHandling = NullValueHandling.Ignore)]
        public float? PrintMode { get; set; }

        [JsonProperty("separationAcceleration", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationAcceleration { get; set; }

        [JsonProperty("separationDelay", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationDelay { get; set; }

        [JsonProperty("separationDistance", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationDistance { get; set; }

        [JsonProperty("separationHeadDistance", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationHeadDistance { get; set; }

        [JsonProperty("separationHeadSpeed", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationHeadSpeed { get; set; }

        [JsonProperty("separationSpeed", NullValueHandling = NullValueHandling.Ignore)]
        public float? SeparationSpeed { get; set; }

        [JsonProperty("speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? Speed { get; set; }
    }

    public class MaterialOwner
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Inherits every field of CreatedMaterial, so the update response reuses that shape.
    /// </summary>
    public class UpdatedMaterialOverrides : CreatedMaterial
    {
    }

    public class ClearedMaterialOverrides
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// No JsonProperty here, so Json.NET uses the name LayerOverrides and, when reading, also
    /// accepts it case-insensitively.
    /// </summary>
    public class GetUserLayerOverridesAsJson
    {
        public List<LayerOverrides> LayerOverrides { get; set; }
    }

    /// <summary>
    /// Minimal model record holding id, name and collection id; ProcessModelResponse also returns
    /// it.
    /// </summary>
    public class Model
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }
    }

    public class MoveToCollectionResponse
    {
        [JsonProperty("moveEntity")]
        public MovedCollection MoveEntity { get; set; }
    }

    public class OriginJob
    {
        [JsonProperty("job")]
        public Job Job { get; set; }
    }

    public class Job
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }

        [JsonProperty("firstLayerUrl")]
        public string FirstLayerUrl { get; set; }

        [JsonProperty("model")]
        public JobModel Model { get; set; }

        [JsonProperty("material")]
        public Material Material { get; set; }

        /// <summary>
        /// These two are nullable with NullValueHandling.Ignore: a response without them leaves
        /// null rather than 0, and a serialized job omits them while they are null.
        /// </summary>
        [JsonProperty("numJobOrModelSlices", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumJobOrModelSlices { get; set; }

        [JsonProperty("slicerZCompensation", NullValueHandling = NullValueHandling.Ignore)]
        public float? SlicerZCompensation { get; set; }

        /// <summary>
        /// The JSON key is spec while the property is named Override.
        /// </summary>
        [JsonProperty("spec")]
        public JobMaterialOverride Override { get; set; }
    }

    /// <summary>
    /// Volume arrives as a string, not a number, so arithmetic on it needs parsing first.
    /// </summary>
    public class JobModel
    {
        [JsonProperty("volume")]
        public string Volume { get; set; }

        [JsonProperty("thumbnailUrl")]
        public string ThumbnailUrl { get; set; }
    }

    /// <summary>
    /// Request body with snake_case keys, unlike the camelCase models around it. Required is a
    /// DataAnnotations marker checked only by a validator that reads it, not by Json.NET, and
    /// PrinterId carries no such marker.
    /// </summary>
    public class EstimateJobPrintTimeRequest
    {
        [Required]
        [JsonProperty("script_material_id")]
        public string ScriptMaterialId { get; set; }

        [Required]
        [JsonProperty("material_specs")]
        public MaterialOverride MaterialSpecs { get; set; }

        [Required]
        [JsonProperty("number_of_slices")]
        public int NumberOfSlices { get; set; }

        [Required]
        [JsonProperty("z_resolution")]
        public int ZResolution { get; set; }

        [JsonProperty("printer_id")]
        public string PrinterId { get; set; }
    }

    /// <summary>
    /// Both this and the response below map the estimateJobPrintTime key to a float starting at 0,
    /// so a body missing the key reads as an estimate of 0 rather than failing.
    /// </summary>
    public class EstimateJobPrintTime
    {
        [Required]
        [JsonProperty("estimateJobPrintTime")]
        public float EstimatedTime { get; set; } = 0;
    }

    public class EstimateJobPrintTimeResponse
    {
        [JsonProperty("estimateJobPrintTime")]
        public float EstimateJobPrintTime { get; set; } = 0;
    }

    public class ReportToken
    {
        [JsonProperty("printReportToken")]
        public string printReportToken { get; set; }
    }

    public class ProcessModelResponse
    {
        [JsonProperty("proccessModel")]
        public Model Model { get; set; }
    }

    /// <summary>
    /// Adds identity and permission flags to the id lists inherited from UserProfileData, so one
    /// JSON object fills both sets of keys; each bool flag reads as false when its key is absent.
    /// </summary>
    public class UserProfile : UserProfileData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }

        [JsonProperty("isAdmin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("isSuperAdmin")]
        public bool IsSuperAdmin { get; set; }

        [JsonProperty("hasLayerOverridesRole")]
        public bool HasLayerOverridesRole { get; set; }

        [JsonProperty("hasMaterialsAccess")]
        public bool HasMaterialsAccess { get; set; }

        [JsonProperty("hasPrintingProcessAccess")]
        public bool HasPrintingProcessAccess { get; set; }

        [JsonProperty("hasOpenMaterialLicense")]
        public bool HasOpenMaterialLicense { get; set; }

        [JsonProperty("firebaseId")]
        public string FirebaseId { get; set; }
    }

    /// <summary>
    /// Each id list is filled from a JSON array and stays null when its key is missing.
    /// </summary>
    public class UserProfileData
    {
        [JsonProperty("modelCollectionIds")]
        public IEnumerable<string> ModelCollectionIds { get; set; }

        [JsonProperty("materialCollectionIds")]
        public IEnumerable<string> MaterialCollectionIds { get; set; }

        [JsonProperty("modelIds")]
        public IEnumerable<string> ModelIds { get; set; }

        [JsonProperty("printerIds")]
        public IEnumerable<string> PrinterIds { get; set; }

        [JsonProperty("materialIds")]
        public IEnumerable<string> MaterialIds { get; set; }
    }

    public class LocalCloudUserLogin
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// The config key maps to PrinterConfig, whose keys are snake_case rather than camelCase.
    /// </summary>
    public class Printer
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("config")]
        public PrinterConfig PrinterConfig { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

    }

    public class PrinterConfig
    {
        [JsonProperty("calibration_plate_thickness")]
        public int CalibrationPlateThickness { get; set; }

        [JsonProperty("format")]
        public string Format { get; set; }

        /// <summary>
        /// The attribute passes 1.0f to the DefaultConverter&lt;float&gt; constructor, and Json.NET
        /// then routes reading and writing of this property through that converter instance.
        /// </summary>
        [JsonProperty("image_scale_factor")]
        [JsonConverter(typeof(DefaultConverter<float>), 1.0f)]
        public float ImageScaleFactor { get; set; }

        /// <summary>
        /// Same converter pattern, with 500 passed as its argument.
        /// </summary>
        [JsonProperty("light_intensity")]
        [JsonConverter(typeof(DefaultConverter<int>), 500)]
        public int LightIntensity { get; set; }

        [JsonProperty("max_light_intensity")]
        public string MaxLightIntensity { get; set; }

        [JsonProperty("projector_uniformity_correction")]
        public bool ProjectorUniformityCorrection { get; set; }

        /// <summary>
        /// Same converter pattern, with 3000 passed as its argument.
        /// </summary>
        [JsonProperty("sanitize_duration")]
        [JsonConverter(typeof(DefaultConverter<int>), 3000)]
        public int SanitizeDuration { get; set; }

        [JsonProperty("separation_layer_position")]
        public int SeparationLayerPosition { get; set; }

        [JsonProperty("test_mode")]
        public bool TestMode { get; set; }

        [JsonProperty("test_pattern_duration")]
        public int TestPatternDuration { get; set; }

        [JsonProperty("z_default_acceleration")]
        public int ZDefaultAcceleration { get; set; }

        [JsonProperty("z_homing_speed")]
        public int ZHomingSpeed { get; set; }

        [JsonProperty("z_travel_speed")]
        public int ZTravelSpeed { get; set; }

        /// <summary>
        /// BoolConverter handles this key instead of Json.NET's built-in bool handling.
        /// </summary>
        [JsonProperty("air_scrubber_present")]
        [JsonConverter(typeof(BoolConverter))]
        public bool AirScrubberPresent { get; set; }
    }

    /// <summary>
    /// Three tuning fields under the same snake_case keys as PrinterConfig, written here with no
    /// converters attached.
    /// </summary>
    public class UpdatedPrinterConfig
    {
        [JsonProperty("image_scale_factor")]
        public float ImageScaleFactor { get; set; }

        [JsonProperty("light_intensity")]
        public int LightIntensity { get; set; }

        [JsonProperty("max_light_intensity")]
        public int MaxLightIntensity { get; set; }
    }
}
