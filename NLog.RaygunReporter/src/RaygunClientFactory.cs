/*
 * Builds an OnlineRaygunClient from the API key, sets the application version and user identifier,
 * and registers RaygunException as a wrapper exception type.
 */
using Mindscape.Raygun4Net.Messages;

namespace NLog.RaygunReporter
{
    public class RaygunClientFactory : IRaygunClientFactory
    {
        public IRaygunClient CreateClient(string ApiKey, string version, RaygunIdentifierMessage identifier)
        {
            var client = new OnlineRaygunClient(ApiKey)
            {
                ApplicationVersion = version,
                UserInfo = identifier
            };

            client.AddWrapperExceptions(typeof(RaygunException));

            return client;
        }
    }
}
