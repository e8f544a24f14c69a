/*
 * Synchronous Valmemex print profile store: list profiles with optional ids and a predicate,
 * create, update one, bulk delete, set a default and find one by id.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;

namespace ZaldeRio.Interfaces.VALMEMEX
{
    public interface IValmemexPrintProfileService
    {
        GenericAPIResponse<GetPrintProfilesFullResponse> GetPrintProfiles(string[] printProfileIds = null, Predicate<PrintProfileFull> filter = null);
        GenericAPIResponse<GetPrintProfilesResponse> CreateProfile(CreatePrintProfile printProfilesData);
        GenericAPIResponse<GetPrintProfileResponse> UpdateProfiles(PrintProfile profile);
        /// <summary>
        /// includeLinked defaults to true, matching material deletion.
        /// </summary>
        GenericAPIResponse<GetPrintProfilesResponse> DeleteProfiles(string[] profileIds, bool includeLinked = true);
        GenericAPIResponse<bool> SetAsDefault(string id);
        PrintProfile FindPrintProfileById(string id);
    }
}
