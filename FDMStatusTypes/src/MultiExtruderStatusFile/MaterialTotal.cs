namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public class MaterialTotal
    {
        public MaterialTotal()
        {
        }

        public MaterialTotal(string materialId, double? remainingMaterial)
        {
            MaterialId = materialId;
            RemainingMaterial = remainingMaterial;
        }

        // Taken from the external resource file to look
        // the material up by its Id obtained from the bay of the printer
        public string MaterialId { get; set; }
        public double? RemainingMaterial { get; set; }

        /// <summary>
        /// This is a shallow copy, but all fields are strings or nullable values, so the copy is
        /// independent.
        /// </summary>
        public MaterialTotal DeepCopy()
        {
            return (MaterialTotal)MemberwiseClone();
        }
    }
}
