/*
 * Finds the embedded root folder. It uses the first child key name under a fixed Brisavia registry
 * key, joined to the C: drive root, and falls back to a fixed default folder. Registry results are
 * logged at Info and the fallback at Error.
 */
using System;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;
using Common.Shared.Registry;

namespace JobManager.SlicerWrapper.Utils.Registry
{
    public class RegistryService : IRegistryService
    {
        private const string DEFAULT_EMBEDDED_ROOT_FOLDER = "C:\\BRISAVIA_J750";

        private readonly ICommonLoggerWrapper _logger;
        private readonly IRegistryProvider _registryProvider;

        public RegistryService(ICommonLoggerWrapper logger, IRegistryProvider registryProvider)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _registryProvider = registryProvider ?? throw new ArgumentNullException(nameof(registryProvider));
        }

        public string GetEmbeddedRootDirectoryPath()
        {
            string result;
            try
            {
                // Only the first child key name is used, in the order the provider returns them.
                // An empty list gives null through FirstOrDefault, the same as a missing key.
                result = _registryProvider.GetChildKeyNames("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Brisavia Ltd.").FirstOrDefault();
            }
            catch (RegistryKeyNotFoundException)
            {
                result = null;
            }

            if (result != null)
            {
                // The key name becomes a folder at the drive root, e.g. a child key named Foo
                // gives C:\Foo.
                result = Path.Combine("C:\\", result);
                _logger.Info($"Embedded root folder has been read from Windows Registry: '{result}'");
                return result;
            }

            // The default is returned both when the key is missing and when it has no children.
            _logger.Error($"Failed to read EM folder from registry, falling back to default '{DEFAULT_EMBEDDED_ROOT_FOLDER}'");
            return DEFAULT_EMBEDDED_ROOT_FOLDER;
        }
    }
}
