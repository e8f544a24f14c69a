namespace PJService.Data
{
    public class InputColorProfile
    {
        public string Name { get; set; }

        public string FileName { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Take the file name from the transformation data, and not using the file name in this model
        /// </summary>
        public bool TakeFileNameFromTransformationData { get; set; }

        /// <summary>
        /// The default profile has empty name and file name and neither flag set.
        /// </summary>
        public InputColorProfile() : this(string.Empty, string.Empty, false, false) { }

        /// <summary>
        /// The file name is kept even when the flag says to take it from the transformation data
        /// instead.
        /// </summary>
        public InputColorProfile(string name, string fileName, bool isDefault, bool takeFileNameFromTransformationData)
        {
            Name = name;
            FileName = fileName;
            IsDefault = isDefault;
            TakeFileNameFromTransformationData = takeFileNameFromTransformationData;
        }
    }
}
