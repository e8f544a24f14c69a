/*
 * Manages the SLA list of print envelopes. Lookups and listings read MergedUserAssets, while
 * create, update and delete read the UserAssets list, change it in memory and pass the whole list
 * to SetValmemexPrintEnvelops. Listings turn each envelope into a PrintEnvelopeFull: the printer
 * is resolved through the injected printer service, and IsDefault is set by comparing the envelope
 * id with the default recorded for that envelope's PrinterId. Update and delete act only on
 * envelopes whose IsCustom is true. SetAsDefault writes that per-printer default record rather
 * than a flag on the envelope.
 */
using Common.Shared;
using ZaldeRio.DAL;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldeRio.Common;

namespace ZaldeRio.Services.VALMEMEX
{
    public class ValmemexPrintEnvelopeService : IValmemexPrintEnvelopeService
    {
        private readonly IUserAssetsDBService _dbService;
        private readonly IValmemexPrinterService _printerService;

        public ValmemexPrintEnvelopeService(IUserAssetsDBService dbService, IValmemexPrinterService printerService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
        }

        /// <summary>
        /// Returns null both when the merged list is absent and when no envelope has the given id,
        /// so callers such as the print setup service cannot tell the two apart.
        /// </summary>
        public PrintEnvelope FindPrintEnvelopeById(string id)
        {
            List<PrintEnvelope> printEnvelops = _dbService.MergedUserAssets.SLA.PrintEnvelops;
            if (printEnvelops == null)
                return null;

            return printEnvelops.FirstOrDefault(envelope => envelope.Id == id);
        }

        /// <summary>
        /// Get complete list or specific set of user print envelopes with printer info
        /// </summary>
        /// <returns>collection of PrintEnvelopeFull in response</returns>
        public GenericAPIResponse<GetPrintEnvelopsFullResponse> GetPrintEnvelops(string[] printEnvelopeIds = null, Predicate<PrintEnvelopeFull> filter = null)
        {
            List<PrintEnvelope> printEnvelopesOri = _dbService.MergedUserAssets.SLA.PrintEnvelops;
            // A null or empty id array means all envelopes; otherwise ids with no match are
            // ignored, so ids ["a","b"] over stored envelopes a and c yield only a.
            var printEnvelopes = printEnvelopeIds != null && printEnvelopeIds.Length > 0
                               ? printEnvelopesOri.FindAll(p => printEnvelopeIds.Contains(p.Id))
                               : printEnvelopesOri;

            var fullPrintEnvelops = new List<PrintEnvelopeFull>();

            printEnvelopes.ForEach(m =>
            {
                // The default is looked up per printer, so envelopes on different printers are
                // each compared against their own printer's default id.
                var defaultPrintEnvId = _dbService.GetDefault(ConnectivityIssuer.SLA, DefaultType.PrintEnvelope, ValmemexConsts.PRINTER_ID, m.PrinterId);

                // Dimensions are copied into a new EnvelopeDimension, so the returned object does
                // not share that instance with the stored envelope.
                PrintEnvelopeFull tempPrintEnvelope = new PrintEnvelopeFull()
                {
                    Id = m.Id,
                    Name = m.Name,
                    ShortName = m.ShortName,
                    Printer = _printerService.FindPrinterById(m.PrinterId),
                    Dimensions = new EnvelopeDimension
                    {
                        Height = m.Dimensions.Height,
                        Width = m.Dimensions.Width,
                        Length = m.Dimensions.Length
                    },
                    IsCustom = m.IsCustom,
                    Tolerance = m.Tolerance,
                    IsDefault = m.Id == defaultPrintEnvId
                };

                fullPrintEnvelops.Add(tempPrintEnvelope);
            });

            // The filter runs on the built PrintEnvelopeFull objects, so it can test the resolved
            // Printer and the computed IsDefault.
            if (filter != null)
                fullPrintEnvelops = fullPrintEnvelops.FindAll(filter);

            // An empty outcome, whether there were no envelopes, no id matches or nothing passed
            // the filter, is reported as a failure rather than an empty success.
            if (fullPrintEnvelops.IsNullOrEmpty())
                return GenericAPIResponse<GetPrintEnvelopsFullResponse>.Failed("unable to fetch print envelops", 0);

            return GenericAPIResponse<GetPrintEnvelopsFullResponse>.Success(new GetPrintEnvelopsFullResponse()
            {
                Envelops = fullPrintEnvelops
            });
        }

        public GenericAPIResponse<GetPrintEnvelopsResponse> CreatePrintEnvelops(CreatePrintEnvelope printEnvelopsData)
        {
            if (printEnvelopsData == null)
                return GenericAPIResponse<GetPrintEnvelopsResponse>.Failed("missing print envelops to create", 0);
            var printEnvelops = _dbService.UserAssets.SLA.PrintEnvelops;
            foreach (var printEnvelope in printEnvelopsData.Envelops)
            {
                // Envelopes without an id get a new GUID string, written back onto the caller's
                // object so the response carries it.
                if (string.IsNullOrEmpty(printEnvelope.Id))
                    printEnvelope.Id = Guid.NewGuid().ToString();
                // An envelope whose id already exists is skipped without an error, yet it still
                // appears in the response, which echoes every input envelope.
                if (printEnvelops.Find(p => p.Id == printEnvelope.Id) == null)
                    printEnvelops.Add(printEnvelope);
            }

            _dbService.SetValmemexPrintEnvelops(printEnvelops);

            return new GenericAPIResponse<GetPrintEnvelopsResponse>()
            {
                Data = new GetPrintEnvelopsResponse()
                {
                    Envelops = printEnvelopsData.Envelops
                }
            };
        }

        public GenericAPIResponse<GetPrintEnvelopeResponse> UpdatePrintEnvelope(PrintEnvelope printEnvelope)
        {
            if (printEnvelope == null)
                return GenericAPIResponse<GetPrintEnvelopeResponse>.Failed("no print envelope object passed.", 0);

            var printEnvelopes = _dbService.UserAssets.SLA.PrintEnvelops;
            PrintEnvelope envelopeToUpdate = printEnvelopes.FirstOrDefault(m => m.Id == printEnvelope.Id);

            if (envelopeToUpdate == null)
                return GenericAPIResponse<GetPrintEnvelopeResponse>.Failed("print envelope not found.", 0);

            // Only custom envelopes may be changed; a non-custom match is left in place and the
            // call fails.
            if (!envelopeToUpdate.IsCustom)
                return GenericAPIResponse<GetPrintEnvelopeResponse>.Failed("cannot update private print envelope.", 0);

            // The old entry is removed and a new object appended, so a successful update moves the
            // envelope to the end of the list.
            if (!printEnvelopes.Remove(envelopeToUpdate))
                return GenericAPIResponse<GetPrintEnvelopeResponse>.Failed("cannot remove print envelope.", 0);

            // The stored IsDefault comes from the caller, but listings compute IsDefault from the
            // default record, so this value does not change what GetPrintEnvelops reports.
            var updatedEnvelope = new PrintEnvelope()
            {
                Id = printEnvelope.Id,
                Name = printEnvelope.Name,
                ShortName = printEnvelope.ShortName,
                PrinterId = printEnvelope.PrinterId,
                Dimensions = new EnvelopeDimension
                {
                    Length = printEnvelope.Dimensions.Length,
                    Width = printEnvelope.Dimensions.Width,
                    Height = printEnvelope.Dimensions.Height
                },
                IsDefault = printEnvelope.IsDefault,
                IsCustom = printEnvelope.IsCustom,
                Tolerance = printEnvelope.Tolerance
            };

            printEnvelopes.Add(updatedEnvelope);
            _dbService.SetValmemexPrintEnvelops(printEnvelopes);

            return GenericAPIResponse<GetPrintEnvelopeResponse>.Success(new GetPrintEnvelopeResponse()
            {
                Envelope = updatedEnvelope
            });
        }

        public GenericAPIResponse<GetPrintEnvelopsFullResponse> DeletePrintEnvelops(string[] printEnvelopeIds = null)
        {
            if (printEnvelopeIds == null)
                return GenericAPIResponse<GetPrintEnvelopsFullResponse>.Failed("no print envelope ids passed", 0);

            var printEnvelops = _dbService.UserAssets.SLA.PrintEnvelops;

            // Unknown ids are skipped, and an empty array still persists the unchanged list.
            foreach (var envelopeId in printEnvelopeIds)
            {
                var envelopeToRemove = printEnvelops.FirstOrDefault(p => p.Id == envelopeId);
                // Non-custom envelopes are kept even when their id is requested, and the call
                // still reports success with an empty envelope list.
                if (envelopeToRemove != null && envelopeToRemove.IsCustom)
                    printEnvelops.Remove(envelopeToRemove);
            }

            _dbService.SetValmemexPrintEnvelops(printEnvelops);

            return new GenericAPIResponse<GetPrintEnvelopsFullResponse>()
            {
                Data = new GetPrintEnvelopsFullResponse()
                {
                    Envelops = new List<PrintEnvelopeFull>() { }
                }
            };
        }

        public GenericAPIResponse<bool> SetAsDefault(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return GenericAPIResponse<bool>.Failed("No Print Envelope Id passed", 0);

            var printEnvelops = _dbService.MergedUserAssets.SLA.PrintEnvelops;
            // Presence is checked against the merged list, so any envelope GetPrintEnvelops can
            // list can be made default.
            if (printEnvelops.All(printEnvelope => printEnvelope.Id != id))
                return GenericAPIResponse<bool>.Failed("Print Envelope not found", 0);


            PrintEnvelope targetEnvelope = printEnvelops.Find(e => e.Id == id);

            // Only one id is kept per printer key, so this replaces whatever envelope was that
            // printer's default before.
            _dbService.SetDefault(ConnectivityIssuer.SLA, DefaultType.PrintEnvelope, id, ValmemexConsts.PRINTER_ID, targetEnvelope.PrinterId);

            return GenericAPIResponse<bool>.Success(true);
        }
    }
}
