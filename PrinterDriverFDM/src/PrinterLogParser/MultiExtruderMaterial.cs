/*
 * Describes one extruder's material and the job's estimated material use and nozzle temperature,
 * set by the constructor or through the properties.
 */
namespace PrinterDriverFDM.PrinterLogParser
{
    public class MultiExtruderMaterial
    {
        public MultiExtruderMaterial() { }

        public MultiExtruderMaterial(string extruderName, string materialId, string materialName,
            string materialColor, double materialEstForJob, double nozzleTempEstForJob)
        {
            ExtruderName = extruderName;
            MaterialId = materialId;
            MaterialName = materialName;
            MaterialEstForJob = materialEstForJob;
            NozzleTempEstForJob = nozzleTempEstForJob;
        }

        public string ExtruderName { get; set; }

        public string MaterialId { get; set; }

        public string MaterialName { get; set; }

        public double MaterialEstForJob { get; set; }

        public double NozzleTempEstForJob { get; set; }
    }
}
