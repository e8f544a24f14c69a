/*
 * Fills a list of enum descriptions, once at construction, from each key/value pair that
 * EnumsGenerator.GetEnumValues returns for StatusEnum. The list cannot be replaced from outside.
 */
using CalibrationToolsCLR;
using PJService.Utils;
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class PrinterCalibrationEnums
    {
        public PrinterCalibrationEnums()
        {
            TavorCalibrationStatus = new List<EnumDescription>();
            foreach (var calibrationStatus in EnumsGenerator.GetEnumValues<StatusEnum>())
            {
                TavorCalibrationStatus.Add(new EnumDescription(calibrationStatus.Key, calibrationStatus.Value));
            }
        }

        public List<EnumDescription> TavorCalibrationStatus { get; private set; }
    }
}
