/*
 * Chooses whether UpdateDriverLoadList appends a driver name or removes one.
 */
namespace PrinterServiceConfigEditor
{
    enum DriverLoadListOperations
    {
        Add,
        Remove
    }
}
