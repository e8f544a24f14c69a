/*
 * Stores connection models and returns one per issuer. Import and export return the service
 * itself, so calls can be chained.
 */
using ZaldeRio.Models;

namespace ZaldeRio.Interfaces
{
    public interface IEnvironmentService
    {
        void AddConnection(ConnectivityModel model);
        IEnvironmentService ImportEnvironmentSettings();
        IEnvironmentService ExportEnvironmentSettings();
        ConnectivityModel GetEnvironmentModel(ConnectivityIssuer issuer);
    }
}
