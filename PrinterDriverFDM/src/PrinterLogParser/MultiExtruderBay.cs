/*
 * Holds the spool serial, material id and volume for one bay, filled by either constructor or
 * through the settable properties.
 */
namespace PrinterDriverFDM.PrinterLogParser
{
    public class MultiExtruderBay
    {
        public MultiExtruderBay() { }

        public MultiExtruderBay(string spoolSerial, string materialId, double volume)
        {
            SpoolSerial = spoolSerial;
            MaterialId = materialId;
            Volume = volume;
        }

        public string SpoolSerial { get; set; }

        public string MaterialId { get; set; }
        
        public double Volume { get; set; }

    }
}
