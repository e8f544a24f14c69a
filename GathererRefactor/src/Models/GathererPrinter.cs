/*
 * Describes one gathered printer: identifiers, vendor, model, IP address, version and free-form
 * string properties. Name is typed as object, so it accepts any value.
 */
using System.Collections.Generic;

namespace GathererRefactor.Models
{
    public class GathererPrinter
    {
        public string Id { get; set; }
        public string SerialNumber { get; set; }
        public string Vendor { get; set; }
        public string Model { get; set; }
        public object Name { get; set; }
        public string IpAddress { get; set; }
        public string PrinterVersion { get; set; }
        public Dictionary<string, string> Properties { get; set; }
    }
}
