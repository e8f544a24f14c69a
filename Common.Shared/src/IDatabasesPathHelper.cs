/*
 * Contract for resolving data, database and backup paths from a configuration key, plus a default
 * database name.
 */
namespace Common.Shared
{
    public interface IDatabasesPathHelper
    {
        string DefaultDatabaseName { get; }

        string GetPolyJetServiceDataPath(string configurationKey);
        string GetPolyJetClientDatabasePath(string configurationKey);
        string GetPolyJetClientDatabaseBackupPath(string configurationKey);

        string GetPolyJetServerDatabasePath(string configurationKey);
        string GetPolyJetServerDatabaseBackupPath(string configurationKey);
    }
}
