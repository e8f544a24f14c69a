using System;
using System.Collections.Generic;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// The structures of status data that can be encoded. Each will be parsed by a specific concrete implementation.
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Each value selects the concrete parser built by the content parser factory.
        /// </summary>
        Object,
        List,
        KeyValue
    }
}
