namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /// <summary>
    /// Represents a material in a bay
    /// </summary>
    public class MaterialRepresentation
    {
        public MaterialRepresentation()
        {
        }

        public MaterialRepresentation(string id, string materialType, string displayName, string color, Useage use, string colorHexCode)
        {
            Id = id;
            MaterialType = materialType;
            DisplayName = displayName;
            Color = color;
            Use = use;
            ColorHexCode = colorHexCode;
        }

        // Taken from the external resource file to look
        // the material up by its Id obtained from the bay of the printer
        public string Id { get; set; }

        // Type of material(build/support)
        public string MaterialType { get; set; }

        // Swatch color
        public string Color { get; set; }

        // Actual color name. The same as Color property but sometimes
        // make more sense for customers
        public string DisplayName { get; set; }

        public Useage Use { get; set; }

        public string ColorHexCode { get; set; }
    
        /// <summary>
        /// Values start at 1, so a default 0 is not a valid Useage.
        /// </summary>
        public enum  Useage
        {
            Model = 1,
            Support = 2
        }
    }
}
