using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace VoxelFileCreateUtil
{
  /// <summary>
  /// The printer database: its material, support and package permission tables, read with
  /// System.Data.SQLite from the file that the "PJPrinterEntities" connection string names,
  /// relative to the program's folder. Each table is read once per context, when first used.
  /// </summary>
  public class PJPrinterEntities : IDisposable
  {
    private readonly string dbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetDbPath());
    private SQLiteConnection connection;
    private List<tblLovMaterial> materials;
    private List<tblLovSupport> supports;
    private List<tblPackagePermission> permissions;

    public PJPrinterEntities()
    {
      Database = new PJPrinterDatabase(dbPath);
    }

    public PJPrinterDatabase Database { get; private set; }

    public IQueryable<tblLovMaterial> tblLovMaterials { get { return (materials ?? (materials = ReadTable<tblLovMaterial>())).AsQueryable(); } }

    public IQueryable<tblLovSupport> tblLovSupports { get { return (supports ?? (supports = ReadTable<tblLovSupport>())).AsQueryable(); } }

    public IQueryable<tblPackagePermission> tblPackagePermissions { get { return (permissions ?? (permissions = ReadTable<tblPackagePermission>())).AsQueryable(); } }

    public static string GetDbPath()
    {
      return new SQLiteConnectionStringBuilder(ConfigurationManager.ConnectionStrings["PJPrinterEntities"].ConnectionString).DataSource;
    }

    /// <summary>
    /// Reads every row of the table named as the entity class; each column fills the property of
    /// the same name, and NULL leaves it null.
    /// </summary>
    private List<T> ReadTable<T>() where T : new()
    {
      if (connection == null)
      {
        connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = dbPath, ReadOnly = true, FailIfMissing = true }.ConnectionString);
        connection.Open();
      }

      List<T> rows = new List<T>();
      using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM " + typeof(T).Name, connection))
      using (SQLiteDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
        {
          T row = new T();
          for (int i = 0; i < reader.FieldCount; i++)
          {
            var property = typeof(T).GetProperty(reader.GetName(i));
            if (property != null && !reader.IsDBNull(i))
              property.SetValue(row, Convert.ChangeType(reader.GetValue(i), Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
          }
          rows.Add(row);
        }
      }
      return rows;
    }

    public void Dispose()
    {
      if (connection != null)
        connection.Dispose();
    }
  }

  /// <summary>
  /// The database file behind a PJPrinterEntities context.
  /// </summary>
  public class PJPrinterDatabase
  {
    private readonly string path;

    public PJPrinterDatabase(string dbPath)
    {
      path = dbPath;
    }

    public bool Exists()
    {
      return File.Exists(path);
    }
  }
}
