using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// The results from a request for printer name.
    /// </summary>
    [MessageContract]
    public class GetPrinterNameResult
    {
        /// <summary>
        /// Gets/sets the result for the request.
        /// </summary>
        /// <value>A value indicating whether the request finished successfully.</value>
        [MessageBodyMember(Name = "result", Order = 1)]
        public bool Result { get; set; }

        /// <summary>
        /// Gets/sets the printer display name for the request.
        /// </summary>
        /// <value>A string of printer display name:</value>
        [MessageBodyMember(Name = "machineDisplayName", Order = 2)]
        public string MachineDisplayName { get; set; }

        /// <summary>
        /// Gets/sets the printer name for the request.
        /// </summary>
        /// <value>A string of printer name:</value>
        [MessageBodyMember(Name = "machineName", Order = 3)]
        public string MachineName { get; set; }
    }
}
