// Stand-in for the native DatabaseSyncBridge, which reads and merges printer custom-value tables in the StudioDal database.
using System.Collections.Generic;
using System.Linq;
using Common.Data.Helpers.Database;
using std;

public static class DatabaseSyncBridge
{
    private const string CustomValuesTable = "CustomValues";

    /// <summary>
    /// The custom-value tables of the default database.
    /// </summary>
    public static IEnumerable<CustomValuesTable> GetPrinterCustomValues()
    {
        return StudioDal.ReadTable<List<CustomValuesTable>>(StudioDal.DefaultDatabasePath, CustomValuesTable) ?? new List<CustomValuesTable>();
    }

    /// <summary>
    /// Each given table replaces the stored table of the same name; the other tables stay.
    /// </summary>
    public static void SetPrinterCustomValues(string databasePath, List<CustomValuesTable> customValues)
    {
        var tables = StudioDal.ReadTable<List<CustomValuesTable>>(databasePath, CustomValuesTable) ?? new List<CustomValuesTable>();
        tables.RemoveAll(table => customValues.Any(newTable => newTable.TableName == table.TableName));
        tables.AddRange(customValues);
        StudioDal.WriteTable(databasePath, CustomValuesTable, tables);
    }
}
