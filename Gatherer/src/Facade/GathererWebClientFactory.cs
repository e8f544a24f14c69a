/*
 * Builds the web client for a gatherer run. The base is always a DefaultGathererWebClient made
 * from the installation id, app name and config. When the config names a debug destination path,
 * that client is wrapped in a DebugGathererWebClient.
 */
using GathererRefactor.Configuration;
using Gatherer.Facade.GathererWebClient;
using System;

namespace Gatherer.Facade
{
    public static class GathererWebClientFactory
    {
        /// <summary>
        /// Create a new instance of IGathererWebClinet 
        /// </summary>
        public static IGathererWebClient CreateGathererWebClient(string installationId, string parentAppName, IConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            var defaultWebClient = new DefaultGathererWebClient(installationId, parentAppName, config);
            // A null or empty debug path returns the default client as is. Any other value wraps
            // it together with that path.
            if (string.IsNullOrEmpty(config.DebugDestinationFilesPath))
            {
                return defaultWebClient;
            }

            return new DebugGathererWebClient(defaultWebClient, config.DebugDestinationFilesPath);
        }
    }
}
