/*
 * Contract for the shared common settings, which hold only the installation ID.
 */
namespace GathererRefactor.Configuration {
    public interface ICommonConfig
    {
        string InstallationId { get; set; }
    }
}
