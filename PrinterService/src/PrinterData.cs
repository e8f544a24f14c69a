/*
 * Describes one printer as a record whose properties Newtonsoft.Json reads and writes under
 * camelCase names, and gives it value equality. Equals(object) and GetHashCode both defer to one
 * shared comparer, so the overrides and the public PrinterDataComparer always agree and
 * collections may use either.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrinterService
{
    public sealed class PrinterData
    {
        /// <summary>
        /// One stateless comparer is created for the type and reused by the overrides and the
        /// public property.
        /// </summary>
        private static readonly IEqualityComparer<PrinterData> PrinterDataComparerInstance = new PrinterDataEqualityComparer();

        [JsonProperty("driver")]
        public string Driver { get; set; }

        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        [JsonProperty("vendor")]
        public string Vendor { get; set; }

        [JsonProperty("technology")]
        public string Technology { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("authenticated")]
        public bool Authenticated { get; set; }

        [JsonProperty("connectedLocally")]
        public bool ConnectedLocally { get; set; }

        [JsonProperty("lastSeenOnline")]
        public DateTime LastSeenOnline { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        public static IEqualityComparer<PrinterData> PrinterDataComparer
        {
            get { return PrinterDataComparerInstance; }
        }

        private bool IsEquals(PrinterData other)
        {
            return PrinterDataComparer.Equals(this, other);
        }

        /// <summary>
        /// Null, the same reference and a different runtime type are settled here before the
        /// field-by-field comparison runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return IsEquals((PrinterData)obj);
        }

        public override int GetHashCode()
        {
            return PrinterDataComparer.GetHashCode(this);
        }

        /// <summary>
        /// Every compared property has a public setter, so changing one changes the hash. An
        /// instance held as a dictionary key or set member must stay unchanged while stored.
        /// </summary>
        private sealed class PrinterDataEqualityComparer : IEqualityComparer<PrinterData>
        {
            public bool Equals(PrinterData x, PrinterData y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                if (x.GetType() != y.GetType()) return false;

                // Technology and ConnectedLocally take no part, so records that differ only in
                // them count as equal. Strings compare ordinally and case-sensitively. Data uses
                // the static object.Equals, which handles null and otherwise calls the stored
                // object's own Equals.
                return string.Equals(x.Driver, y.Driver)
                       && string.Equals(x.IpAddress, y.IpAddress)
                       && string.Equals(x.Vendor, y.Vendor)
                       && string.Equals(x.Name, y.Name)
                       && string.Equals(x.Model, y.Model)
                       && string.Equals(x.UniqueId, y.UniqueId)
                       && x.Authenticated == y.Authenticated
                       && x.LastSeenOnline.Equals(y.LastSeenOnline)
                       && Equals(x.Data, y.Data)
                       && string.Equals(x.SerialNumber, y.SerialNumber);
            }

            public int GetHashCode(PrinterData obj)
            {
                // unchecked lets the repeated multiply by 397 wrap around instead of throwing.
                // Multiplying and then xoring makes field order matter.
                unchecked
                {
                    // A null string contributes 0, matching Equals, which treats two nulls as
                    // equal. For example, a Driver hash of 5 and a null IpAddress give 5 * 397 ^ 0
                    // = 1985 after the next step.
                    var hashCode = (obj.Driver != null ? obj.Driver.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.IpAddress != null ? obj.IpAddress.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.Vendor != null ? obj.Vendor.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.Name != null ? obj.Name.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.Model != null ? obj.Model.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.UniqueId != null ? obj.UniqueId.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ obj.Authenticated.GetHashCode();
                    hashCode = (hashCode * 397) ^ obj.LastSeenOnline.GetHashCode();
                    // The same fields as Equals are mixed in, so equal records always produce
                    // equal hashes.
                    hashCode = (hashCode * 397) ^ (obj.Data?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (obj.SerialNumber != null ? obj.SerialNumber.GetHashCode() : 0);
                    return hashCode;
                }
            }
        }
    }
}
