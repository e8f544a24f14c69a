/*
 * Synchronous Valmemex printer store: list printers with optional ids and a predicate, bulk
 * create, update one, bulk delete and find one by id.
 */
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;

namespace ZaldeRio.Interfaces.VALMEMEX
{
    public interface IValmemexPrinterService
    {
        /// <summary>
        /// The filter works on ValmemexPrinter itself rather than a Full type, and this service has
        /// no SetAsDefault.
        /// </summary>
        GenericAPIResponse<GetPrintersResponse> GetPrinters(string[] printersData = null, Predicate<ValmemexPrinter> filter = null);
        GenericAPIResponse<GetPrintersResponse> CreatePrinters(CreatePrinters printersData);
        GenericAPIResponse<GetPrinterResponse> UpdatePrinter(ValmemexPrinter printer);
        GenericAPIResponse<GetPrintersResponse> DeletePrinters(string[] printerIds);
        ValmemexPrinter FindPrinterById(string id);
    }
}
