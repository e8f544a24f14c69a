/*
 * Keeps the SLA printer list: FindPrinterById and GetPrinters read MergedUserAssets, while create,
 * update and delete change the UserAssets list and save the whole list with SetValmemexPrinters.
 * Update and delete act only on printers whose IsCustom is true.
 */
using Common.Shared;
using System;
using System.Linq;
using System.Collections.Generic;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;

namespace ZaldeRio.Services.VALMEMEX
{
    public class ValmemexPrinterService : IValmemexPrinterService
    {
        private readonly IUserAssetsDBService _dbService;

        public ValmemexPrinterService(IUserAssetsDBService dbService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
        }

        public ValmemexPrinter FindPrinterById(string id)
        {
            // Returns null when no printer has the id; the envelope and print setup services store
            // that null as the resolved printer.
            return _dbService.MergedUserAssets.SLA.Printers.FirstOrDefault(p => p.Id == id);
        }

        public GenericAPIResponse<GetPrintersResponse> GetPrinters(string[] printersIds = null, Predicate<ValmemexPrinter> filter = null)
        {
            List<ValmemexPrinter> printersOri = _dbService.MergedUserAssets.SLA.Printers;
            // A null or empty id array selects all printers, and the filter then narrows that set.
            var printers = (printersIds != null && printersIds.Length > 0)
                         ? printersOri.FindAll(p => printersIds.Contains(p.Id))
                         : printersOri;
            if (filter != null)
                printers = printers.FindAll(filter);

            // No printers left after id selection and filtering is reported as a failure, not an
            // empty success.
            if (printers.IsNullOrEmpty())
                return GenericAPIResponse<GetPrintersResponse>.Failed("unable to fetch printers", 0);

            return GenericAPIResponse<GetPrintersResponse>.Success(new GetPrintersResponse()
            {
                Printers = printers
            });
        }

        public GenericAPIResponse<GetPrintersResponse> CreatePrinters(CreatePrinters printersData)
        {
            if (printersData == null)
                return GenericAPIResponse<GetPrintersResponse>.Failed("missing printers to create", 0);

            var printers = _dbService.UserAssets.SLA.Printers;
            foreach (var material in printersData.Printers)
            {
                // The loop variable is a printer despite its name; a missing id gets a new GUID
                // written back onto the caller's object.
                if (string.IsNullOrEmpty(material.Id))
                    material.Id = Guid.NewGuid().ToString();
                // Existing ids are skipped silently, but the response still returns every printer
                // that was passed in.
                if (printers.Find(m => m.Id == material.Id) == null)
                    printers.Add(material);
            }

            _dbService.SetValmemexPrinters(printers);

            return GenericAPIResponse<GetPrintersResponse>.Success(new GetPrintersResponse()
            {
                Printers = printersData.Printers
            });
        }

        public GenericAPIResponse<GetPrinterResponse> UpdatePrinter(ValmemexPrinter printer)
        {
            if (printer == null)
                return GenericAPIResponse<GetPrinterResponse>.Failed("UpdatePrinterAsync: no printer object passed.", 0);

            var printers = _dbService.UserAssets.SLA.Printers;
            ValmemexPrinter printerToUpdate = printers.FirstOrDefault(m => m.Id == printer.Id);

            if (printerToUpdate == null)
                return GenericAPIResponse<GetPrinterResponse>.Failed("printer not found.", 0);
            // Non-custom printers cannot be updated; the stored entry stays unchanged and the call
            // fails.
            if (!printerToUpdate.IsCustom)
                return GenericAPIResponse<GetPrinterResponse>.Failed("cannot update private printer.", 0);

            if (!printers.Remove(printerToUpdate))
                return GenericAPIResponse<GetPrinterResponse>.Failed("cannot remove private printer.", 0);

            // A new printer is built from the input's Id, Name, ShortName, IsCustom, Model and
            // Owner, then appended, so an updated printer moves to the end of the list.
            var updatedPrinter = new ValmemexPrinter()
            {
                Id = printer.Id,
                Name = printer.Name,
                ShortName = printer.ShortName,
                IsCustom = printer.IsCustom,
                Model = printer.Model,
                Owner = printer.Owner
            };

            printers.Add(updatedPrinter);
            _dbService.SetValmemexPrinters(printers);

            return GenericAPIResponse<GetPrinterResponse>.Success(new GetPrinterResponse()
            {
                Printer = updatedPrinter
            });
        }

        public GenericAPIResponse<GetPrintersResponse> DeletePrinters(string[] printersIds = null)
        {
            if (printersIds == null)
                return GenericAPIResponse<GetPrintersResponse>.Failed("no printers ids passed", 0);

            var printers = _dbService.UserAssets.SLA.Printers;

            foreach (var printerId in printersIds)
            {
                var printerToRemove = printers.FirstOrDefault(p => p.Id == printerId);
                // Only custom printers are deleted; unknown or non-custom ids are skipped, and the
                // call still returns success with an empty list.
                if (printerToRemove != null && printerToRemove.IsCustom)
                    printers.Remove(printerToRemove);
            }
            _dbService.SetValmemexPrinters(printers);

            return GenericAPIResponse<GetPrintersResponse>.Success(new GetPrintersResponse()
            {
                Printers = Enumerable.Empty<ValmemexPrinter>()
            });
        }
    }
}
