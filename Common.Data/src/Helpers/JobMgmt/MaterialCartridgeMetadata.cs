/*
 * Each string property starts empty and turns an assigned null into an empty string, so readers
 * never get null from it. IsSupportMaterial is a plain flag.
 */
namespace Common.Data.Helpers.JobMgmt
{
    /// <summary>
    /// Holds the material cartridge's metadata for the jobs in the queue
    /// </summary>
    public sealed class MaterialCartridgeMetadata
    {
        private string _materialName = "";
        public string MaterialName 
        {
            get
            {
                return _materialName;
            }

            set
            {
                // Assigning null stores an empty string; MtlNumber and TagId follow the same rule.
                _materialName = value ?? "";
            }
        }

        public bool IsSupportMaterial { get; set; }

        private string _mtlNumber = "";
        public string MtlNumber 
        {
            get
            {
                return _mtlNumber;
            }
            
            set
            {
                _mtlNumber = value ?? "";
            }
        }

        private string _tagId = "";
        public string TagId
        {
            get
            {
                return _tagId;
            }
            
            set
            {
                _tagId = value ?? "";
            }
        }
    }
}
