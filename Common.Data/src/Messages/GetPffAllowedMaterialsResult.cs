using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Get PFF allowed materials result
    /// </summary>
    [MessageContract]
    public class GetPffAllowedMaterialsResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPffAllowedMaterialsResult"/> class
        /// </summary>
        public GetPffAllowedMaterialsResult()
        {
            // Starts empty so that "no materials allowed" is sent as an empty list rather than
            // null.
            AllowedMaterials = new List<string>();
        }

        /// <summary>
        /// Get/Set allowed materials
        /// </summary>
        [MessageBodyMember(Name = "allowedMaterials")]
        public List<string> AllowedMaterials { get; set; }
    }
}
