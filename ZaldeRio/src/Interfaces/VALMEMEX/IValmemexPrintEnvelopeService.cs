/*
 * Synchronous Valmemex print envelope store: list envelopes with optional ids and a predicate,
 * bulk create, update one, bulk delete, set a default and find one by id.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;

namespace ZaldeRio.Interfaces.VALMEMEX
{
    public interface IValmemexPrintEnvelopeService
    {
        GenericAPIResponse<GetPrintEnvelopsFullResponse> GetPrintEnvelops(string[] printEnvelopeIds = null, Predicate<PrintEnvelopeFull> filter = null);
        GenericAPIResponse<GetPrintEnvelopsResponse> CreatePrintEnvelops(CreatePrintEnvelope printEnvelopsData);
        GenericAPIResponse<GetPrintEnvelopeResponse> UpdatePrintEnvelope(PrintEnvelope printEnvelope);
        /// <summary>
        /// Unlike material deletion, this returns the full-envelope response type and takes no
        /// includeLinked flag.
        /// </summary>
        GenericAPIResponse<GetPrintEnvelopsFullResponse> DeletePrintEnvelops(string[] printEnvelopeIds);
        GenericAPIResponse<bool> SetAsDefault(string id);
        PrintEnvelope FindPrintEnvelopeById(string id);
    }
}
