/*
 * Synchronous support profile store keyed by issuer. It can add, update, delete by an array of
 * ids, fetch one or all profiles, and mark a profile as a user's default.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.Support;
using System;
using System.Collections.Generic;

namespace ZaldeRio.Interfaces
{
    public interface ISupportProfileService
    {
        GenericAPIResponse<SupportProfile> Add(SupportProfile entity, string userIdentifier, ConnectivityIssuer issuer);
        GenericAPIResponse<bool> Update(SupportProfile entity, string userIdentifier, ConnectivityIssuer issuer);
        GenericAPIResponse<bool> Delete(string[] ids, ConnectivityIssuer issuer);
        GenericAPIResponse<SupportProfile> GetById(string id, string userIdentifier, ConnectivityIssuer issuer);
        /// <summary>
        /// filter is an optional Predicate that defaults to null. Unlike GetById, this method takes
        /// no userIdentifier.
        /// </summary>
        GenericAPIResponse<IEnumerable<SupportProfile>> GetAll(ConnectivityIssuer issuer, Predicate<SupportProfile> filter = null);
        GenericAPIResponse<bool> SetAsDefault(string userIdentifier, string id, ConnectivityIssuer issuer);
    }
}
