using GathererRefactor.Models;
using System;
using System.Collections.Generic;

namespace Gatherer.Model
{
    /// <summary>
    /// Object to carry the result of PS request for printer discovery
    /// </summary>
    public class DiscoveredPrintersResponse
    {
        /// <summary>
        /// Printers the printer service found. Either list may be null if it is never set.
        /// </summary>
        public List<GathererPrinter> DiscoveredPrinters { get; set; }
        /// <summary>
        /// Printers that were ignored by the printer service
        /// </summary>
        public List<GathererPrinter> FilteredPrinters { get; set; }
    }
}
