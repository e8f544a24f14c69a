namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /// <summary>
    /// Holds one print head: its rack slot, nozzle name, temperatures, and the odometer readings
    /// with their warning and error limits for the tip, motor and drive.
    /// </summary>
    public class ExtruderItem
    {
        public ExtruderItem()
        {
        }

        // (rack location and NOZZLE NAME.)
        public ExtruderItem(int rackLocation, string extruderHotEndName) 
        {
            RackLocation = rackLocation;
            ExtruderHotEndName = extruderHotEndName;
        }

        // Head# value.
        public int RackLocation { get; set; }

        // Nozzle Name.
        public string ExtruderHotEndName { get; set; }

        // Current temperature for a nozzle, if present
        public double ExtruderCurrentTemp1 { get; set; }

        // Current temperature for the second nozzle.
        public double ExtruderCurrentTemp2 { get; set; }

        // Tip odometer.
        public double TipOdometer { get; set; }

        // Tips have a warning level.
        public double TipWarnLimit { get; set; }

        // Tips have an error level.
        public double TipErrorLimit { get; set; }

        // Motors have a warning level.
        public double MotorWarnLimit { get; set; }

        // Drives have a warning level.
        public double DriveWarnLimit { get; set; }

        // Motors have an error level.
        public double MotorErrorLimit { get; set; }

        // Drives have an error level.
        public double DriveErrorLimit { get; set; }

        // Motors have an odometer.
        public double MotorOdometer { get; set; }

        // Drives have an odometer.
        public double DriveOdometer { get; set; }
    }
}
