/*
 * Synchronous Valmemex print setup store: list setups with optional ids and a predicate, bulk
 * create, update one, bulk delete, set a default and find one by id.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;

namespace ZaldeRio.Interfaces.VALMEMEX
{
    public interface IValmemexPrintSetupService
    {
        GenericAPIResponse<GetPrintSetupsFullResponse> GetPrintSetups(string[] printSetupIds = null, Predicate<ValmemexPrintSetupFull> filter = null);
        GenericAPIResponse<GetPrintSetupsResponse> CreatePrintSetups(CreatePrintSetup printSetupsData);
        GenericAPIResponse<GetPrintSetupResponse> UpdatePrintSetup(ValmemexPrintSetup printSetup);
        GenericAPIResponse<GetPrintSetupsFullResponse> DeletePrintSetups(string[] printSetupIds);
        GenericAPIResponse<bool> SetAsDefault(string id);
        ValmemexPrintSetup FindPrintSetupById(string id);
    }
}
