/*
 * Reads and writes named tables through StudioDal. Settings and printer types come from the
 * default database path. Machine state and print modes come from the path of the handle the
 * constructor opens. Each settings lookup reads the whole Settings table, and each settings write
 * reads, changes and rewrites it whole. A missing table or key becomes null, an empty string,
 * false or a default number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using std;
using PJ = PJService.Data;

/// <summary>
/// Managed face of the StudioDal database: the statics work on the default database, an instance on
/// the database file it was opened with.
/// </summary>
public partial class CDbClr
{
  private const string SettingsTable = "Settings";
  private const string PrinterTypesTable = "PrinterTypes";
  private const string MachineStateTable = "CurrentMachineState";
  private const string PrintModesTable = "PrintModes";

  public class PrinterTypeRow
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
  }

  public unsafe CDbClr(string dbPath)
  {
    m_StudioDal = StudioDal.Open(dbPath);
  }

  ~CDbClr()
  {
    Dispose(false);
  }

  /// <summary>
  /// Closes the handle at most once, because nulling it after Close makes a second call do nothing.
  /// </summary>
  private unsafe void FreeResources()
  {
    if (m_StudioDal != null)
    {
      StudioDal.Close(m_StudioDal);
      m_StudioDal = null;
    }
  }

  private unsafe string DatabasePath
  {
    get { return StudioDal.PathOf(m_StudioDal); }
  }

  public static bool SetDefaultDatabaseFilesPath(string dataFolder, string dbPath, string backupPath)
  {
    return StudioDal.SetDefaultDatabaseFilesPath(dataFolder, dbPath, backupPath);
  }

  public static string GetPrinterIpAddress()
  {
    // A missing setting becomes an empty string, never null.
    return GetSetting("PrinterIpAddress") ?? string.Empty;
  }

  public static int GetMaxJobsFolderSizeInMB()
  {
    // If the value is absent or not a number, TryParse sets sizeInMB to 0; for example, "abc"
    // gives 0.
    int.TryParse(GetSetting("MaxJobsFolderSizeInMB"), out int sizeInMB);
    return sizeInMB;
  }

  public static bool GetPrinterName(int typeId, out string name, out string displayName)
  {
    // A missing table counts as empty, so a missing table and an unknown typeId both give empty
    // names and false.
    var printerType = (StudioDal.ReadTable<List<PrinterTypeRow>>(StudioDal.DefaultDatabasePath, PrinterTypesTable) ?? new List<PrinterTypeRow>())
      .FirstOrDefault(row => row.Id == typeId);
    name = printerType?.Name ?? string.Empty;
    displayName = printerType?.DisplayName ?? string.Empty;
    return printerType != null;
  }

  public static string GetPrinterUniuqeId()
  {
    return GetSetting("PrinterUniqueId") ?? string.Empty;
  }

  public static bool SetPrinterUniuqeId(string uniqueId)
  {
    return SetSetting("PrinterUniqueId", uniqueId);
  }

  /// <summary>
  /// A factor that is not stored counts as 1, one cartridge per tank.
  /// </summary>
  public static bool GetCartridgeFactorPrintModeId(out int materialCartridgeFactor, out int supportCartridgeFactor)
  {
    if (!int.TryParse(GetSetting("MaterialCartridgeFactor"), out materialCartridgeFactor)) { materialCartridgeFactor = 1; }
    if (!int.TryParse(GetSetting("SupportCartridgeFactor"), out supportCartridgeFactor)) { supportCartridgeFactor = 1; }
    // Returns true in every case, so the result does not show whether the factors were stored or
    // defaulted.
    return true;
  }

  /// <summary>
  /// Fills the given state from the database's current one, keeping its printer uid.
  /// </summary>
  public bool GetCurrentMachineState(SourceMachineState machineState)
  {
    var stored = StudioDal.ReadTable<SourceMachineState>(DatabasePath, MachineStateTable);
    // A missing table returns false and leaves machineState untouched.
    if (stored == null)
    {
      return false;
    }
    machineState.MachineTypeId = stored.MachineTypeId;
    // New lists keep machineState's id lists apart from the lists of the object ReadTable
    // returned.
    machineState.ResinIds = new List<int>(stored.ResinIds);
    machineState.SupportIds = new List<int>(stored.SupportIds);
    machineState.PrintModeTypeId = stored.PrintModeTypeId;
    return true;
  }

  public bool SetCurrentMachineState(SourceMachineState machineState)
  {
    StudioDal.WriteTable(DatabasePath, MachineStateTable, machineState);
    return true;
  }

  public bool GetPrintMode(int machineId, List<PJ.PrintMode> printModes)
  {
    var modesPerMachine = StudioDal.ReadTable<Dictionary<int, List<PJ.PrintMode>>>(DatabasePath, PrintModesTable);
    // Returns false when the table is missing or has no entry for machineId, and leaves printModes
    // as it was.
    if (modesPerMachine == null || !modesPerMachine.TryGetValue(machineId, out var modes))
    {
      return false;
    }
    // Appends to printModes instead of replacing it, so entries already there remain.
    printModes.AddRange(modes);
    return true;
  }

  private static string GetSetting(string key)
  {
    var settings = StudioDal.ReadTable<Dictionary<string, string>>(StudioDal.DefaultDatabasePath, SettingsTable);
    // Returns null for a missing table or key, and each caller picks its own default.
    return settings != null && settings.TryGetValue(key, out var value) ? value : null;
  }

  private static bool SetSetting(string key, string value)
  {
    // Without a default path, nothing is written and false is returned.
    if (string.IsNullOrEmpty(StudioDal.DefaultDatabasePath))
    {
      return false;
    }
    // Keeps the other keys, starts from an empty table if none exists, and overwrites the key if
    // it is already there.
    var settings = StudioDal.ReadTable<Dictionary<string, string>>(StudioDal.DefaultDatabasePath, SettingsTable) ?? new Dictionary<string, string>();
    settings[key] = value;
    StudioDal.WriteTable(StudioDal.DefaultDatabasePath, SettingsTable, settings);
    return true;
  }
}
