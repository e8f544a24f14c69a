namespace FDMStatusTypes.MultiExtruderStatusFile
{
    public class MaterialBayExtruderMapping
    {
        // bay and heads relative default constructors :
        public MaterialBayExtruderMapping()
        { }

        public MaterialBayExtruderMapping(MaterialBayItem bay, string nozzleName)
        {
            Bay = bay;
            NozzleName = nozzleName;  
        }

        // is empty bay if there is no name to the bay. Opposite of loaded bay:
        public bool IsEmptyBay => Bay.IsEmpty;

        // is empty nozzle if the nozzlename is empty
        public bool IsEmptyNozzle => string.IsNullOrEmpty(NozzleName);

        // default getters and setters for bay information and nozzle name information.
        public MaterialBayItem Bay { get; set; }

        public string NozzleName { get; set; }

        /// <summary>
        /// This is a shallow copy: the Bay reference is shared with the original, so changing it
        /// affects both.
        /// </summary>
        public MaterialBayExtruderMapping DeepCopy()
        {
            return (MaterialBayExtruderMapping)MemberwiseClone();
        }
    }
}
