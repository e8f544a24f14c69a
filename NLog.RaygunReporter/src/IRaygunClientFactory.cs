/*
 * Builds a Raygun client from an API key, application version and user identifier.
 */
using Mindscape.Raygun4Net.Messages;

namespace NLog.RaygunReporter
{
    public interface IRaygunClientFactory
    {
        IRaygunClient CreateClient(string ApiKey, string version, RaygunIdentifierMessage identifier);
    }
}
