/*
 * Settable holder for pack values (model and material ids, z settings and tray type), with no
 * behaviour.
 */
namespace PrinterDriverORIGIN
{
    internal class Packdata
    {
        public string ModelId { get; set; }
        public string MaterialId { get; set; }
        public int ZResolution { get; set; }
        public float SlicerZCompensation { get; set; }
        public string TrayType { get; set; }
    }
}
