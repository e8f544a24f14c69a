/*
 * Input for creating a print job: a material and a model, the target printer ids, the layer
 * resolution, slicer Z compensation and tray type.
 */
using System.Collections.Generic;

namespace PrinterDriverORIGIN.Models
{
   public class CreateJobModel
    {
        public string MaterialId { get; set; }
        public string ModelId { get; set; }
        public IEnumerable<string> PrinterIds { get; set; }
        public int ZResolution { get; set; }
        public float SlicerZCompensation { get; set; }
        public string TrayType { get; set; }
    }
}
