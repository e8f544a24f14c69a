/*
 * Represents one printer: its type description, name, location, network address and identifiers.
 * The UDN and the serial number are stored separately, but each getter derives the other's value
 * when its own field is empty. The UDN is built as the type's model string followed by the serial
 * number. The serial number is taken as the tail of the UDN from its last P, T, M, J, K or D.
 * Serial numbers are normalised when assigned. UniqueID falls back to the model plus the IP
 * address when no UDN is available.
 */
namespace FDMStatusTypes
{
    public class PrinterItem
    {
        public PrinterGender Gender { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Reads Gender.TypeLabel, so Gender must be set before this is used.
        /// </summary>
        public string NameAndTypeLabel => $"{Name} ({Gender.TypeLabel})";

        public string Location { get; set; }

        public string IPAddress { get; set; }

        private string udn;
        public string UDN
        {
            get
            {
                // Only the udn and serialNumber fields are read here, not the public properties,
                // so the two getters cannot call each other in a loop. A derived UDN is returned
                // but never stored.
                if (udn == null || udn.Equals(""))
                {
                    if (serialNumber != null && !serialNumber.Equals(""))
                    {
                        return UDNFromSerialNumber();
                    }
                }
                return udn;
            }
            set
            {
                if (value != udn)
                {
                    udn = value;
                }
            }
        }
        private string serialNumber;
        public string SerialNumber
        {
            get
            {
                if (serialNumber == null || serialNumber.Equals(""))
                {
                    if (udn != null && !udn.Equals(""))
                    {
                        return SerialNumberFromUDN();
                    }
                }
                return serialNumber;
            }
            set
            {
                // Empty and null values are stored as given, so ProperlyFormatSerialNumber only
                // ever receives a non-empty string and its first-character index is always valid.
                if (value != serialNumber)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        serialNumber = ProperlyFormatSerialNumber(value);
                    }
                    else
                    {
                        serialNumber = value;
                    }
                }
            }
        }

        public string UniqueID
        {
            get
            {
                var uid = UDN;
                if (uid == null || uid.Equals(""))
                {
                    uid = string.Format("{0}_{1}", Gender.Model, IPAddress);
                }

                return uid;
            }
        }

        public string Materials { get; set; }

        public PrinterItem()
        {

        }

        public PrinterItem(PrinterTypes type, string name, string location, string ip)
        {
            // Gender is null when the type has no entry in PrinterGender's table.
            Gender = PrinterGender.FromPrinterType(type);
            Name = name;
            Location = location;
            IPAddress = ip;
        }

        /// <summary>
        /// MemberwiseClone copies the Gender reference too. The copy therefore shares the same
        /// PrinterGender instance, whose fields are all readonly.
        /// </summary>
        public PrinterItem DeepCopyWithoutGender()
        {
            return (PrinterItem)this.MemberwiseClone();
        }

        private string SerialNumberFromUDN()
        {
            var serial = "";
            if (udn != null && !udn.Equals(""))
            {
                serial = "";
                // The marker letters are upper case, while the model prefixes in the type table
                // are lower case, so the last marker normally starts the serial. For example,
                // "f370P00123" gives "P00123".
                var X = udn.LastIndexOfAny(new char[] { 'P', 'T', 'M', 'J', 'K', 'D' });
                // A marker at index 0 or 1 is rejected, which leaves the result empty.
                if (X > 1 && X < udn.Length)
                    serial = udn.Substring(X, udn.Length - X);
            }

            return serial;
        }

        private string UDNFromSerialNumber()
        {
            var uDN = "";
            if (serialNumber != null && !serialNumber.Equals(""))
            {
                // Uses the stored serial number, which has already been normalised, so this is the
                // inverse of SerialNumberFromUDN. For example, model "f370" with "P00123" gives
                // "f370P00123".
                uDN = string.Format("{0}{1}", Gender.Model, serialNumber);
            }

            return uDN;
        }

        private string ProperlyFormatSerialNumber(string serNumber)
        {
            var zeroPadding = "00000";
            var properNumber = serNumber;
            // Pads a letter-prefixed serial to six characters by inserting zeros after the letter.
            // "P123" becomes "P" + "00" + "123" = "P00123". "P" alone becomes "P00000". Serials
            // that start with a digit, or that are already six or more characters long, are kept
            // unchanged.
            if (!char.IsDigit(serNumber[0]) && serNumber.Length < 6)
            {
                properNumber = string.Concat(serNumber[0].ToString(), zeroPadding.Substring(0, 6 - serNumber.Length), serNumber.Substring(1, serNumber.Length - 1));
            }

            return properNumber;
        }
    }
}
