namespace Common.Data.Messages
{
    /// <summary>
    /// Material + Contaniner info 
    /// </summary>
    public class PolyJetIntelligenceMaterialsInfo
    {
        /// <summary>
        /// Gets or sets the MaterialKeyName (collection of mtlNumbers separated with ;).
        /// </summary>
        public string MaterialKeyName { get; set; }

        /// <summary>
        /// Gets or sets the MtlNumber (a single mtlNumber).
        /// </summary>
        public string MtlNumber { get; set; }

        /// <summary>
        /// Gets or sets the TagId of container.
        /// </summary>
        public string TagId { get; set; }
    }
}
