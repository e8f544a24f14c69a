/*
 * Outcome of loading the custom profiles file; Loaded is the default.
 */
namespace DicomToPrint.Stores
{
    public enum CustomLoadStatus
    {
        Loaded,
        Empty,
        Corrupt,
        UnsupportedSchema
    }
}
