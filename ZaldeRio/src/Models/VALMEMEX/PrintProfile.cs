/*
 * Models print profiles in three layers. PrintProfileBase holds the shared fields, PrintProfile
 * adds material and printer ids, and PrintProfileFull carries the printer and material objects in
 * place of those ids. Each class has a parameterless constructor for an empty instance and a
 * constructor that copies from an existing profile. The copy constructors chain to the base one,
 * so the shared fields are filled in one place.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ZaldeRio.Common;

namespace ZaldeRio.Models.VALMEMEX
{
    /// <summary>
    /// Non-nullable floats, so any missing key reads as 0.
    /// </summary>
    public class PrintProfileParameters
    {
        [JsonProperty("zCompensation")]
        public float ZCompensation { get; set; }
        [JsonProperty("zCompensationMinThickness")]
        public float ZCompensationMinThickness { get; set; }
        [JsonProperty("beamCompensation")]
        public float BeamCompensation { get; set; }
    }

    public class PrintProfileBase : ValmemexUserOwnedModel
    {
        /// <summary>
        /// Both profileBase and its ProfileParameters must be non-null, because both are read
        /// without checks. The parameters are rebuilt as a new object, so later edits to the copy's
        /// parameters leave the source untouched. ThicknessSelectionType is assigned by reference,
        /// so both profiles share one dictionary.
        /// </summary>
        public PrintProfileBase(PrintProfileBase profileBase)
        {
            Id = profileBase.Id;
            Name = profileBase.Name;
            ShortName = profileBase.ShortName;
            IsCustom = profileBase.IsCustom;
            ThicknessSelectionType = profileBase.ThicknessSelectionType;
            LayerThickness = profileBase.LayerThickness;
            PrintMode = profileBase.PrintMode;
            ProfileParameters = new PrintProfileParameters
            {
                ZCompensation = profileBase.ProfileParameters.ZCompensation,
                ZCompensationMinThickness = profileBase.ProfileParameters.ZCompensationMinThickness,
                BeamCompensation = profileBase.ProfileParameters.BeamCompensation,
            };
            // A null owner stays null; otherwise a new MIVOVEXUserModel is built from the source's
            // owner.
            Owner = profileBase.Owner != null ? new MIVOVEXUserModel(profileBase.Owner) : null;
        }
        public PrintProfileBase()
        {

        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("shortName")]
        public string ShortName { get; set; }

        [JsonProperty("isCustom")]
        public bool IsCustom { get; set; }

        [JsonProperty("thicknessSelectionType")]
        public Dictionary<string, ValmemexConsts.ThicknessType> ThicknessSelectionType { get; set; }

        [JsonProperty("layerThickness")]
        public int? LayerThickness { get; set; }

        [JsonProperty("printMode")]
        public ValmemexConsts.PrintModes PrintMode { get; set; }

        [JsonProperty("profileParameters")]
        public PrintProfileParameters ProfileParameters { get; set; }
    }

    public class PrintProfile : PrintProfileBase
    {
        /// <summary>
        /// Runs the base copy first, then adds the two id fields.
        /// </summary>
        public PrintProfile(PrintProfile profile) : base(profile)
        {
            MaterialId = profile.MaterialId;
            PrinterId = profile.PrinterId;
        }

        public PrintProfile()
        {

        }

        [JsonProperty("materialId")]
        public string MaterialId { get; set; }

        [JsonProperty("printerId")]
        public string PrinterId { get; set; }
    }

    public class PrintProfileFull : PrintProfileBase
    {
        /// <summary>
        /// Takes any PrintProfileBase, so a source's MaterialId and PrinterId are not carried over.
        /// The printer and material objects passed in are stored as given, and a null argument
        /// leaves its property null.
        /// </summary>
        public PrintProfileFull(PrintProfileBase printProfile, ValmemexPrinter printer, ValmemexMaterial material) : base(printProfile)
        {
            Material = material;
            Printer = printer;
        }

        public PrintProfileFull()
        {

        }

        [JsonProperty("material")]
        public ValmemexMaterial Material { get; set; }

        [JsonProperty("printer")]
        public ValmemexPrinter Printer { get; set; }
    }
}
