/*
 * Result codes for profile catalogue operations; Success, being first, is the default.
 */
namespace DicomToPrint.Models.Profiles
{
    public enum ProfileOperationStatus
    {
        Success,
        NotFound,
        ValidationFailed,
        Conflict,
        ReadOnly,
        UnsupportedSchema,
        PersistenceError,
        CorruptData
    }
}
