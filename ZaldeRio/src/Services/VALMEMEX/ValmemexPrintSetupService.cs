/*
 * Manages the SLA print setups, which tie together a printer, a print profile, a material and an
 * envelope by id. Create, delete, update and SetAsDefault work on UserAssets and persist through
 * SetValmemexPrintSetups or SetDefault, while FindPrintSetupById and GetPrintSetups read
 * MergedUserAssets. GetPrintSetups builds ValmemexPrintSetupFull objects by calling the profile,
 * envelope, material and printer services for each setup's ids. IsDefault comes from a default
 * record kept per printer id. Unlike the envelope and printer services, this class does not check
 * IsCustom before updating or deleting.
 */
using Common.Shared;
using ZaldeRio.Common;
using ZaldeRio.DAL;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeRio.Services.VALMEMEX
{
    public class ValmemexPrintSetupService : IValmemexPrintSetupService
    {
        private readonly IUserAssetsDBService _dbService;
        private readonly IValmemexPrinterService _printerService;
        private readonly IValmemexPrintProfileService _printProfileService;
        private readonly IValmemexMaterialService _materialService;
        private readonly IValmemexPrintEnvelopeService _envelopeService;

        public ValmemexPrintSetupService(IUserAssetsDBService dbService, IValmemexPrinterService printerService, IValmemexPrintProfileService printProfileService, IValmemexMaterialService materialService, IValmemexPrintEnvelopeService envelopeService)
        {
            _dbService = dbService ?? throw new ArgumentNullException(nameof(dbService));
            _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
            _printProfileService = printProfileService ?? throw new ArgumentNullException(nameof(printProfileService));
            _materialService = materialService ?? throw new ArgumentNullException(nameof(materialService));
            _envelopeService = envelopeService ?? throw new ArgumentNullException(nameof(envelopeService));
        }

        public GenericAPIResponse<GetPrintSetupsResponse> CreatePrintSetups(CreatePrintSetup printSetupsData)
        {
            if (printSetupsData == null)
                return GenericAPIResponse<GetPrintSetupsResponse>.Failed("missing print setups to create", 0);

            // When the SLA section or its list is missing, a new list is started and the created
            // setups are persisted as the whole list.
            var mainPrintSetups = _dbService.UserAssets.SLA?.PrintSetups ?? new List<ValmemexPrintSetup>();

            foreach (var printSetup in printSetupsData.PrintSetups)
            {
                // A missing id gets a new GUID string, written back onto the caller's setup so the
                // response shows it.
                if (string.IsNullOrEmpty(printSetup.Id))
                    printSetup.Id = Guid.NewGuid().ToString();

                // A setup whose id already exists is skipped silently but still echoed in the
                // response along with the rest of the input.
                if (mainPrintSetups.Find(p => p.Id == printSetup.Id) == null)
                    mainPrintSetups.Add(printSetup);
            }

            _dbService.SetValmemexPrintSetups(mainPrintSetups);

            return new GenericAPIResponse<GetPrintSetupsResponse>()
            {
                Data = new GetPrintSetupsResponse()
                {
                    PrintSetups = printSetupsData.PrintSetups
                }
            };
        }

        public GenericAPIResponse<GetPrintSetupsFullResponse> DeletePrintSetups(string[] printSetupIds)
        {
            if (printSetupIds == null)
                return GenericAPIResponse<GetPrintSetupsFullResponse>.Failed("no print setup ids passed", 0);

            var mainPrintSetups = _dbService.UserAssets.SLA?.PrintSetups;

            // Any matching setup is removed, with no custom check; unknown ids are ignored and the
            // list is persisted even if nothing changed.
            foreach (var setupId in printSetupIds)
            {
                var remove = mainPrintSetups.FirstOrDefault(p => p.Id == setupId);

                if (remove != null)
                    mainPrintSetups.Remove(remove);
            }

            _dbService.SetValmemexPrintSetups(mainPrintSetups);

            return new GenericAPIResponse<GetPrintSetupsFullResponse>()
            {
                Data = new GetPrintSetupsFullResponse()
                {
                    PrintSetups = new List<ValmemexPrintSetupFull>() { }
                }
            };
        }

        public ValmemexPrintSetup FindPrintSetupById(string id)
        {
            List<ValmemexPrintSetup> printSetups = _dbService.MergedUserAssets.SLA?.PrintSetups;
            if (printSetups == null)
                return null;

            return printSetups.FirstOrDefault(setup => setup.Id == id);
        }

        public GenericAPIResponse<GetPrintSetupsFullResponse> GetPrintSetups(string[] printSetupIds = null, Predicate<ValmemexPrintSetupFull> filter = null)
        {
            // A missing SLA section or list becomes an empty list, so this method returns success
            // with no setups rather than failing like the envelope and printer listings do.
            List<ValmemexPrintSetup> printSetupsOri = _dbService.MergedUserAssets.SLA?.PrintSetups ?? new List<ValmemexPrintSetup>();
            var printSetups = printSetupIds != null && printSetupIds.Length > 0
                              ? printSetupsOri.FindAll(p => printSetupIds.Contains(p.Id))
                              : printSetupsOri;

            var fullPrintSetups = new List<ValmemexPrintSetupFull>();

            printSetups.ForEach(setup =>
            {
                // The default is read per printer, so two setups on different printers can both be
                // marked default.
                var defaultPrintSetupId = _dbService.GetDefault(ConnectivityIssuer.SLA, DefaultType.PrintSetup, ValmemexConsts.PRINTER_ID, setup.PrinterId);

                PrintProfile printProfile = _printProfileService.FindPrintProfileById(setup.PrintProfileId);
                PrintEnvelope envelope = _envelopeService.FindPrintEnvelopeById(setup.EnvelopeId);
                ValmemexMaterial material = _materialService.FindMaterialById(setup.MaterialId);
                PrintProfileFull printProfileFull = null;

                // The printer is looked up only when the profile resolves; otherwise the full
                // setup carries a null profile, while material and envelope are passed on even
                // when their lookups return null.
                if (printProfile != null)
                {
                    ValmemexPrinter printer = _printerService.FindPrinterById(setup.PrinterId);
                    printProfileFull = new PrintProfileFull(printProfile, printer, material);
                }

                // IsDefault is assigned on the setup instance taken from the merged list, then
                // passed into the full object.
                setup.IsDefault = setup.Id == defaultPrintSetupId;

                fullPrintSetups.Add(new ValmemexPrintSetupFull(setup, printProfileFull, material, envelope));
            });

            // The filter runs after each setup has been fully resolved, so it can test the
            // profile, material, envelope and IsDefault.
            if (filter != null)
                fullPrintSetups = fullPrintSetups.FindAll(filter);

            return GenericAPIResponse<GetPrintSetupsFullResponse>.Success(new GetPrintSetupsFullResponse()
            {
                PrintSetups = fullPrintSetups
            });
        }

        public GenericAPIResponse<bool> SetAsDefault(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return GenericAPIResponse<bool>.Failed("No Print Setup Id passed", 0);

            var printSetups = _dbService.UserAssets.SLA?.PrintSetups;
            // SingleOrDefault throws if two setups share the id, unlike the FirstOrDefault lookups
            // elsewhere in this class.
            var targetSetup = printSetups?.SingleOrDefault(printSetup => printSetup.Id == id);

            if (targetSetup == null)
                return GenericAPIResponse<bool>.Failed("Print Setup not found", 0);

            // For setup ids a and b on printer P, choosing a leaves a.IsDefault true and
            // b.IsDefault false; setups on other printers are not touched.
            printSetups.Where(setup => setup.PrinterId == targetSetup.PrinterId)
                       .ToList()
                       .ForEach(setup =>
                       {
                           setup.IsDefault = setup.Id == id;
                       });

            // The persisted default record is what GetPrintSetups reads back; the IsDefault flags
            // set above are not saved by a SetValmemexPrintSetups call here.
            _dbService.SetDefault(ConnectivityIssuer.SLA, DefaultType.PrintSetup, id, ValmemexConsts.PRINTER_ID, targetSetup.PrinterId);

            return GenericAPIResponse<bool>.Success(true);
        }

        public GenericAPIResponse<GetPrintSetupResponse> UpdatePrintSetup(ValmemexPrintSetup printSetup)
        {
            if (printSetup == null)
                return GenericAPIResponse<GetPrintSetupResponse>.Failed("no print setup object passed.", 0);

            var printSetups = _dbService.UserAssets.SLA?.PrintSetups;
            // Any setup can be replaced here, since there is no IsCustom check as in the envelope
            // and printer updates.
            var printSetupToUpdate = printSetups.FirstOrDefault(m => m.Id == printSetup.Id);

            if (printSetupToUpdate == null)
                return GenericAPIResponse<GetPrintSetupResponse>.Failed("print setup not found.", 0);

            if (!printSetups.Remove(printSetupToUpdate))
                return GenericAPIResponse<GetPrintSetupResponse>.Failed("cannot remove print setup.", 0);

            // The caller's object is stored as given, not copied, and it goes to the end of the
            // list.
            printSetups.Add(printSetup);
            _dbService.SetValmemexPrintSetups(printSetups);

            return new GenericAPIResponse<GetPrintSetupResponse>()
            {
                Data = new GetPrintSetupResponse()
                {
                    PrintSetup = printSetup
                }
            };
        }
    }
}
