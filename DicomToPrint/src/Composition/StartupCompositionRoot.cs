using Common.LoggerWrapper;
using DicomToPrint.Services;
using DicomToPrint.Services.Profiles;
using DicomToPrint.ViewModels;

namespace DicomToPrint.Composition
{
    /// <summary>
    /// Hand-wired composition root for the startup screen.
    /// This type explicitly wires the production services used by
    /// <see cref="StartupViewModel"/>.
    /// </summary>
    public static class StartupCompositionRoot
    {
        public static StartupViewModel CreateStartupViewModel()
        {
            // Each call creates new service instances except the profiles service, which is a
            // shared singleton.
            MaterialService materialService = new MaterialService();
            DicomService dicomService = new DicomService(DicomToPrintConsts.DefaultDatabasesFolderFullPath);
            var profilesService = CreateProfilesRepository();
            var userPreferences = new UserPreferences();
            var fileSystemService = new FileSystemService();
            var confirmationService = new ConfirmationService();

            return new StartupViewModel(
                materialService,
                dicomService,
                profilesService,
                userPreferences,
                fileSystemService,
                confirmationService);
        }

        /// <summary>
        /// Resolves the process-wide <see cref="ProfilesService"/> singleton so
        /// all UI components observe the same in-memory snapshot.
        /// </summary>
        private static DicomToPrint.Interfaces.IProfilesService CreateProfilesRepository()
        {
            var service = ProfilesService.Instance;

            // GetAll is called eagerly to load profiles at startup and log the count. A failure is
            // only logged, and the service is still returned.
            try
            {
                var snapshot = service.GetAll();
                Logger.Instance.Info($"Profiles repository initialized with {snapshot.Count} profiles.");
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Error("Failed to initialize profiles repository.", ex);
            }

            return service;
        }
    }
}
