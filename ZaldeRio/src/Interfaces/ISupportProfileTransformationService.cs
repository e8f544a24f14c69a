/*
 * Maps a sequence of support profiles to another sequence, with the issuer as the only extra
 * input.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Support;
using System.Collections.Generic;

namespace ZaldeRio.Interfaces
{
    public interface ISupportProfileTransformationService
    {
        IEnumerable<SupportProfile> Transform(IEnumerable<SupportProfile> profiles, ConnectivityIssuer issuer);
    }
}
