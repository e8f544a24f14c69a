/*
 * Material records and their override settings, as exchanged in JSON. Material carries identity,
 * ownership and display fields plus specs, whose override is a MaterialOverride: the flat print
 * and slicing keys of MaterialOverrideBase plus a layerOverrides list. Most override fields are
 * nullable with NullValueHandling.Ignore, so an instance serializes only the values that are set.
 * JobMaterialOverride adds slice thickness on top, while MaterialSpecsWithOnlyLayerOverrides and
 * MaterialOverrideOnly carry the layer list alone under the same "override" key. Integer fields
 * marked with CustomIntConverter also accept JSON floats and round them.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ZaldeRio.Models.Origin
{
    public class Material
    {
        /// <summary>
        /// Id and name have no null handling, so they are always written, as null when unset.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        /// <summary>
        /// Nullable but without Ignore, so an unset value is written as an explicit null rather
        /// than left out.
        /// </summary>
        [JsonProperty("published")]
        public bool? Published { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Ignore drops the key when the value is null, and a missing key on reading leaves it
        /// null.
        /// </summary>
        [JsonProperty("modifiedAt", NullValueHandling = NullValueHandling.Ignore)]
        public long? ModifiedAt { get; set; }

        // Using jsonprpoerty for both set & get may not be necessary, it helps to
        // reuse the material response between create material & edit material
        [JsonConverter(typeof(CustomIntConverter))]
        [JsonProperty("zResolutionDefault", NullValueHandling = NullValueHandling.Ignore)]
        public int? ZResolutionDefault { get; set; }

        // "slicerZCompensation": 3.141516,
        [JsonProperty("slicerZCompensation", NullValueHandling = NullValueHandling.Ignore)]
        public float? SlicerZCompensation { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; } // VG-7447 Origin Test , "ARGB" string eg: "#FFFF0000"

        [JsonProperty("owner")]
        public MaterialOwner Owner { get; set; }

        [JsonProperty("deprecatedFbId")]
        public string DeprecatedFbId { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore compares against the default of bool?, which is null, so
        /// null is dropped but false is still written.
        /// </summary>
        [JsonProperty("isDefault", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool?IsDefault { get; set; }

        /// <summary>
        /// Nested under "specs", so the override JSON sits at specs.override.
        /// </summary>
        [JsonProperty("specs")]
        public MaterialSpecs MaterialSpecs { get; set; }
    }

    /// <summary>
    /// Holds the full override, both the scalar keys and the layer overrides, under "override".
    /// </summary>
    public class MaterialSpecs
    {
        [JsonProperty("override")]
        public MaterialOverride Override { get; set; }
    }
    
    // VG-5167 Lightweight version to add a new material, in order to avoid UI performance issues
    public class MaterialSpecsWithOnlyLayerOverrides
    {
        /// <summary>
        /// Uses the same "override" key as MaterialSpecs but is typed to hold only layerOverrides,
        /// so scalar keys are not mapped through this class.
        /// </summary>
        [JsonProperty("override")]
        public MaterialOverrideOnly Override { get; set; }
    }

    /// <summary>
    /// Values will be null if not set. To set one: set the value, to unset one: set value to be null
    /// </summary>
    public class MaterialOverrideBase
    {
        #region printing params, single value

        // VG-7449 KPS-7078 Add whitelist of JSON keys allowed in the IJ material overrides (keys which have no
        // corresponding fields in Origin settings UI)
        [JsonConverter(typeof(CustomIntConverter))]
        [JsonProperty("burn_in_layers", NullValueHandling = NullValueHandling.Ignore)]
        public int? BurnInLayers { get; set; }

        /// <summary>
        /// Read through CustomIntConverter like burn_in_layers, so a float such as 39.6 arrives as
        /// 40.
        /// </summary>
        [JsonConverter(typeof(CustomIntConverter))]
        [JsonProperty("chamber_preheating_temp_target", NullValueHandling = NullValueHandling.Ignore)]
        public int? ChamberPreheatingTempTarget { get; set; }

        /// <summary>
        /// Unlike most keys here, the three post-cure compensation values lack
        /// NullValueHandling.Ignore, so when null they are written as explicit nulls unless the
        /// serializer's own settings drop nulls.
        /// </summary>
        [JsonProperty("post_cure_shrinkage_compensation_x")]
        public float? PostCureShrinkageCompensationX { get; set; }

        [JsonProperty("post_cure_shrinkage_compensation_y")]
        public float? PostCureShrinkageCompensationY { get; set; }

        [JsonProperty("post_cure_shrinkage_compensation_z")]
        public float? PostCureShrinkageCompensationZ { get; set; }

        [JsonConverter(typeof(CustomIntConverter))]
        [JsonProperty("resin_preheating_temp_target", NullValueHandling = NullValueHandling.Ignore)]
        public int? ResinPreheatingTempTarget { get; set; }

        #endregion printing params, single value

        #region printing params (single value) not packed into arrays. new key support 2 arrays

        /// <summary>
        /// From here on the keys are nullable floats that are written only when set. The first and
        /// model groups each carry nine step keys, and the burn group has the same keys except
        /// cure_depth_coefficient.
        /// </summary>
        [JsonProperty("step_burn_advance_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnAdvanceDelay { get; set; }

        [JsonProperty("step_burn_approach_tail_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnApproachTailDistance { get; set; }

        [JsonProperty("step_burn_approach_tail_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnApproachTailSpeed { get; set; }

        [JsonProperty("step_burn_separation_head_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnSeparationHeadSpeed { get; set; }

        [JsonProperty("step_burn_separation_head_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnSeparationHeadDistance { get; set; }

        [JsonProperty("step_burn_separation_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnSeparationDistance { get; set; }

        [JsonProperty("step_burn_exposure_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnExposureDelay { get; set; }

        [JsonProperty("step_burn_exposure_duration", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepBurnExposureDuration { get; set; }

        [JsonProperty("step_first_advance_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstAdvanceDelay { get; set; }

        /// <summary>
        /// The cure depth coefficient appears only for the first and model steps.
        /// </summary>
        [JsonProperty("step_first_cure_depth_coefficient", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstCureDepthCoefficient { get; set; }

        [JsonProperty("step_first_approach_tail_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstApproachTailDistance { get; set; }

        [JsonProperty("step_first_approach_tail_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstApproachTailSpeed { get; set; }

        [JsonProperty("step_first_exposure_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstExposureDelay { get; set; }

        [JsonProperty("step_first_exposure_duration", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstExposureDuration { get; set; }

        [JsonProperty("step_first_separation_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstSeparationDistance { get; set; }

        [JsonProperty("step_first_separation_head_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstSeparationHeadDistance { get; set; }

        [JsonProperty("step_first_separation_head_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepFirstSeparationHeadSpeed { get; set; }

        [JsonProperty("step_model_advance_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelAdvanceDelay { get; set; }

        [JsonProperty("step_model_approach_tail_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelApproachTailDistance { get; set; }

        [JsonProperty("step_model_approach_tail_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelApproachTailSpeed { get; set; }

        [JsonProperty("step_model_cure_depth_coefficient", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelCureDepthCoefficient { get; set; }

        [JsonProperty("step_model_exposure_delay", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelExposureDelay { get; set; }

        [JsonProperty("step_model_exposure_duration", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelExposureDuration { get; set; }

        [JsonProperty("step_model_separation_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelSeparationDistance { get; set; }

        [JsonProperty("step_model_separation_head_distance", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelSeparationHeadDistance { get; set; }

        [JsonProperty("step_model_separation_head_speed", NullValueHandling = NullValueHandling.Ignore)]
        public float? StepModelSeparationHeadSpeed { get; set; }

        #endregion printing params (single value) not packed into arrays

        #region slicing parameters : These will map to HDP.C. Key-value pair (if KEY is present in Material specs overrides)

        /// <summary>
        /// Slicing keys, each written only when non-null, like the step keys above.
        /// </summary>
        [JsonProperty("edge_building_compensation", NullValueHandling = NullValueHandling.Ignore)]
        public float? EdgeBuildingCompensation { get; set; }

        [JsonProperty("job_x_scale_factor", NullValueHandling = NullValueHandling.Ignore)]
        public float? JobXScaleFactor { get; set; }

        [JsonProperty("job_y_scale_factor", NullValueHandling = NullValueHandling.Ignore)]
        public float? JobYScaleFactor { get; set; }

        [JsonProperty("job_z_scale_factor", NullValueHandling = NullValueHandling.Ignore)]
        public float? JobZScaleFactor { get; set; }

        /// <summary>
        /// An integer layer count without CustomIntConverter, so unlike burn_in_layers a fractional
        /// JSON value is not rounded by that converter.
        /// </summary>
        [JsonProperty("job_z_extra_base_layers", NullValueHandling = NullValueHandling.Ignore)]
        public int? JobZExtraBaseLayers { get; set; }

        /// <summary>
        /// The property name leaves out the z that appears in its JSON key "job_z_offset_microns";
        /// the key is what serializes.
        /// </summary>
        [JsonProperty("job_z_offset_microns", NullValueHandling = NullValueHandling.Ignore)]
        public float? JobOffsetMicrons { get; set; }

        [JsonProperty("penetration_depth", NullValueHandling = NullValueHandling.Ignore)]
        public float? PenetrationDepth { get; set; }

        [JsonProperty("viscosity_default_cp", NullValueHandling = NullValueHandling.Ignore)]
        public float? ViscosityDefaultCp { get; set; }

        [JsonProperty("critical_energy", NullValueHandling = NullValueHandling.Ignore)]
        public float? CriticalEnergy { get; set; }

        /// <summary>
        /// Separate from job_z_extra_base_layers: each maps its own key and is set on its own.
        /// </summary>
        [JsonProperty("material_z_extra_base_layers", NullValueHandling = NullValueHandling.Ignore)]
        public int? MaterialZExtraBaseLayers { get; set; }

        [JsonProperty("gap_model_spacing", NullValueHandling = NullValueHandling.Ignore)]
        public float? GapModelSpacing { get; set; }

        [JsonProperty("gap_boundary_spacing", NullValueHandling = NullValueHandling.Ignore)]
        public float? GapBoundarySpacing { get; set; }

        #endregion slicing parameters

    }

    // Updating material overrides: add slicing_thickness as one of the updatable material overrides
    public class JobMaterialOverride:MaterialOverride 
    { 
       /// <summary>
       /// Adds data_slice_thickness to the full override. It lacks NullValueHandling.Ignore, so an
       /// unset value is written as null, unlike most of the inherited keys.
       /// </summary>
       [JsonProperty("data_slice_thickness")]
       public int? SliceThickness { get; set; }
    }

    /// <summary>
    /// The full override: every scalar key from MaterialOverrideBase plus the layerOverrides list.
    /// </summary>
    public class MaterialOverride : MaterialOverrideBase
    {
        // layerOverrides is left out when null, as it is not part of material creation
        [JsonProperty("layerOverrides", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IEnumerable<LayerOverrides> LayerOverrides { get; set; }
    }

    // VG-5167 Lightweight version to add a new material, in order to avoid UI performance issues
    public class MaterialOverrideOnly
    {
        /// <summary>
        /// Without Ignore, a null list is written as "layerOverrides": null rather than left out,
        /// unlike in MaterialOverride.
        /// </summary>
        [JsonProperty("layerOverrides")]
        public System.Collections.Generic.IEnumerable<LayerOverrides> LayerOverrides { get; set; }
    }
}
