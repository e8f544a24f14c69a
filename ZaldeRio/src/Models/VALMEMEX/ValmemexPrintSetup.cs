/*
 * Models print setups in the same layered way as print profiles. ValmemexPrintSetupBase holds the
 * shared fields, and ValmemexPrintSetup adds ids for the envelope, material and print profile.
 * ValmemexPrintSetupFull carries the referenced objects in place of those ids. The copy
 * constructors chain to the base one, which copies the shared fields and builds a new
 * MIVOVEXUserModel only when an owner is present.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{ 
    public class ValmemexPrintSetupBase : ValmemexUserOwnedModel
    {
        /// <summary>
        /// printSetup must be non-null, because its members are read directly; a null owner stays
        /// null.
        /// </summary>
        public ValmemexPrintSetupBase(ValmemexPrintSetupBase printSetup)
        {
            Id = printSetup.Id;
            Name = printSetup.Name;
            PrinterId = printSetup.PrinterId;
            LayerThickness = printSetup.LayerThickness;
            IsDefault = printSetup.IsDefault;
            Owner = printSetup.Owner != null ? new MIVOVEXUserModel(printSetup.Owner) : null;
            SupportProfileId = printSetup.SupportProfileId;
        }
        public ValmemexPrintSetupBase()
        {
            
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("printerId")]
        public string PrinterId { get; set; }

        [JsonProperty("layerThickness")]
        public float? LayerThickness { get; set; }

        /// <summary>
        /// Left out of the serialized JSON when null.
        /// </summary>
        [JsonProperty("supportProfileId", NullValueHandling = NullValueHandling.Ignore)]
        public string SupportProfileId { get; set; }

        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }
    }

    public class ValmemexPrintSetup : ValmemexPrintSetupBase
    {
        /// <summary>
        /// After the base constructor fills the shared fields, copies the envelope, material and
        /// print profile ids.
        /// </summary>
        public ValmemexPrintSetup(ValmemexPrintSetup setup) : base(setup)
        {
            EnvelopeId = setup.EnvelopeId;
            MaterialId = setup.MaterialId;            
            PrintProfileId = setup.PrintProfileId;
            SupportProfileId = setup.SupportProfileId;
        }

        public ValmemexPrintSetup()
        {
            
        }

        [JsonProperty("envelopeId")]
        public string EnvelopeId { get; set; }

        [JsonProperty("materialId")]
        public string MaterialId { get; set; }

        [JsonProperty("printProfileId")]
        public string PrintProfileId { get; set; }
    }

    

    public class ValmemexPrintSetupFull : ValmemexPrintSetupBase
    {
        public ValmemexPrintSetupFull()
        {
            
        }
        /// <summary>
        /// Keeps only the base fields of the given setup. The profile, material and envelope
        /// objects are stored as passed, so a null argument leaves the matching property null.
        /// </summary>
        public ValmemexPrintSetupFull(ValmemexPrintSetup setup, PrintProfileFull printProfileFull, ValmemexMaterial material,  PrintEnvelope printEnvelope) : base(setup)
        {
            PrintEnvelope = printEnvelope;
            Material = material;           
            PrintProfileFull = printProfileFull;            
        }
        /// <summary>
        /// Material used for printing
        /// </summary>
        [JsonProperty("material")]
        public ValmemexMaterial Material { get; set; }
        /// <summary>
        /// Print Profile used for print
        /// </summary>
        [JsonProperty("printProfile")]
        public PrintProfileFull PrintProfileFull { get; set; }
        [JsonProperty("envelope")]
        public PrintEnvelope PrintEnvelope { get; set; }
    }
}
