/*
 * Describes a printer by gender name, address, id, loaded materials and supports, enabled modes
 * and custom values. The Type string is parsed into ePrinterType on every read.
 */
using System.Collections.Generic;

using Common.Data.Helpers.Database;

namespace PJService.Data.Printers
{
    public class PrinterDescription
    {
        public string Type;

        public PrinterDescription() : this(string.Empty)
        {
            // This runs after the chained constructor, so only the parameterless form sets Type to
            // "offline". The genderName constructor leaves Type null, which reads as unknown.
            Type = "offline";
        }

        public PrinterDescription(string genderName)
        {
            GenderName = genderName;
            LoadedMaterials = new List<string>();
            LoadedSupports = new List<string>();
            EnableModes = long.MaxValue;
            PrinterCustomValues = new List<CustomValuesTable>();
            PrinterCustomValuesZipJSON = string.Empty;
        }

        public ePrinterType PrinterType
        {
            get
            {
                ePrinterType ePrinterTypeValue;
                // The parse is case-sensitive, and a numeric string such as "3" parses even when 3
                // names no member.
                bool isPresent = System.Enum.TryParse<ePrinterType>(Type, out ePrinterTypeValue);

                return (isPresent) ? ePrinterTypeValue : ePrinterType.unknown;
            }
        }

        public string IpAddress { get; set; }

        public string GenderName { get; set; }

        public string PrinterId { get; set; }

        public ICollection<string> LoadedMaterials { get; set; }

        public ICollection<string> LoadedSupports { get; set; }

        public long EnableModes { get; set; }

        public IEnumerable<CustomValuesTable> PrinterCustomValues { get; set; }

        public string PrinterCustomValuesZipJSON { get; set; }
    }
}
