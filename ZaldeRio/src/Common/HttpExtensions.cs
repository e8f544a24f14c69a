/*
 * Reads the caller's user id and plugin identity from request headers, falling back to fixed
 * defaults when a header is absent or unusable.
 */
namespace ZaldeRio.Common
{
    using System.Linq;
    using System.Net.Http.Headers;
    using ZaldeRio.Models;

    public static class HttpExtensions
    {
        /// <summary>
        /// Only the first user-id value is used; a missing header, or a null, empty or whitespace
        /// value, gives the default id.
        /// </summary>
        public static string GetMIVOVEXUserId(this HttpRequestHeaders headers)
        {
            if (headers.TryGetValues(CommonConsts.HttpConsts.USER_ID_HEADER, out var header))
            {
                var userId = header.FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    return userId;
                }
            }

            return CommonConsts.DEFAULT_MIVOVEX_USER_ID;
        }

        /// <summary>
        /// Enum.TryParse here matches member names case-sensitively and also accepts numeric text;
        /// a missing header, a null first value or unmatched text gives Unknown.
        /// </summary>
        public static ConnectivityIssuer GetConnectivityIssuer(this HttpRequestHeaders headers)
        {
            if (headers.TryGetValues(CommonConsts.HttpConsts.PLUGIN_HEADER, out var header))
            {
                return System.Enum.TryParse(header.FirstOrDefault(), out ConnectivityIssuer issuer)
                    ? issuer
                    : ConnectivityIssuer.Unknown;
            }

            return ConnectivityIssuer.Unknown;
        }
    }
}
