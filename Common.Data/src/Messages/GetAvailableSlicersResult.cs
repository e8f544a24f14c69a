using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// The results from a request for get available slicing machines.
    /// </summary>
    [MessageContract]
    public class GetAvailableSlicersResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAvailableSlicersResult"/> class.
        /// </summary>
        public GetAvailableSlicersResult() { AvailableSlicers = new Dictionary<string, uint>(); }

        /// <summary>
        /// Gets or sets the list of available slicing machines.
        /// </summary>
        /// <value>A list of available slicing machines.</value>
        [MessageBodyMember(Name = "availableSlicers")]
        public Dictionary<string, uint> AvailableSlicers { get; set; }
    }
}
