namespace NeoApiHelper.API1
{
    /// <summary>
    /// Helpful file for linking information about the API used by the Neo
    /// (for Neo's use) to clients who are from other applications
    /// </summary>
    public static class NeoApi_V1_Link
    {
        /// <summary>
        /// Specific M.N.P version number indicating the precise level of feature available
        /// This version number will be used by Neo's API as part of its "V1" family of APIs
        /// </summary>
        public const string ApiVersionNumber = "1.1.5";

        /// <summary>
        /// Default version of the API a Neo will support if it has not yet been updated to this file's version number
        /// </summary>
        public const string ApiVersionDefault = "1.0.0";

        /// <summary>
        /// The base path that contains all RESTful web URLs offered by Neo
        /// </summary>
        public const string ApiRoot = "/NeoRestApi";

        /// <summary>
        /// The first version API URL that this file should be producing
        /// This version of the API should match the in the file ApiVersionNumber
        /// </summary>
        public const string ApiRoot_V1 = "/NeoRestApi/V1";

        /// <summary>
        /// String utility helper function for making the API URL (requires knowing which Port)
        /// </summary>
        /// <param name="port">The TCP/IP port for the listening Neo-Api Server</param>
        /// <returns>URL string linking to the GET HTTP endpoint for the current V1 Neo API</returns>
        public static string GetServerUrl(int port)
        {
            return string.Format("http://{0}:{1}{2}", System.Environment.MachineName, port, ApiRoot_V1);
        }

        /// <summary>
        /// Helper function that returns the string pattern necessary to register a new local web url for serving HTTP requests
        /// </summary>
        /// <param name="port">The TCP/IP port for the listening Neo-Api Server</param>
        /// <returns>Format string  to be used for registering a specific User URL string using appropriate HTTP API call</returns>
        public static string GetRegistrationUrl(int port)
        {
            // The "+" wildcard host registers every host name on the port, and it uses ApiRoot
            // rather than ApiRoot_V1 so the whole /NeoRestApi tree is covered, not just V1.
            return string.Format("http://+:{0}{1}", port, ApiRoot);
        }
    }
}
