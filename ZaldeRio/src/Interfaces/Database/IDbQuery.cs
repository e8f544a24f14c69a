/*
 * Contract for importing and exporting database content held in ServerData, returning T.
 */
namespace ZaldeRio.Interfaces.Database
{
    public interface IDbQuery<out T, TS>
    {
        TS ServerData { get; set; }
        bool IsDataReady { get; }
        T ImportDb();
        T ExportDb(bool ignorePrivate = true);
    }
}
