/*
 * Creates, updates, deletes and looks up SLA resin materials and picks the default one. Deletion
 * can cascade: with includeLinked it first removes the user's print setups and print profiles that
 * reference the materials, then support profiles for the issuer, and only then the materials
 * themselves. Only materials flagged IsCustom in the user's own list can be updated or deleted,
 * while the default may be any material in the merged list. The three dependent services are lazy
 * and are resolved only on that cascade path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Shared;
using ZaldeRio.DAL;
using ZaldeRio.Interfaces;
using ZaldeRio.Interfaces.VALMEMEX;
using ZaldeRio.Models;
using ZaldeRio.Models.VALMEMEX;
using ZaldeRio.Models.Support;

namespace ZaldeRio.Services.VALMEMEX
{
    /// <summary>
    /// Manages SLA resin materials. Reads use MergedUserAssets, while writes change only UserAssets
    /// and then persist the whole list through SetValmemexMaterials.
    /// </summary>
    public class ValmemexMaterialService : IValmemexMaterialService
    {
        private readonly IUserAssetsDBService _dbService;
        /// <summary>
        /// Resolved through Value only inside DeleteMaterials, so constructing this service does
        /// not build the profile and setup services.
        /// </summary>
        private readonly Lazy<ISupportProfileService> _supportProfilesService;
        private readonly Lazy<IValmemexPrintProfileService> _printProfilesService;
        private readonly Lazy<IValmemexPrintSetupService> _printSetupsService;

        public ValmemexMaterialService(IUserAssetsDBService dbService,
                                  Lazy<ISupportProfileService> supportProfilesService,
                                  Lazy<IValmemexPrintProfileService> printProfilesService,
                                  Lazy<IValmemexPrintSetupService> printSetupsService)
        {
            this._dbService = dbService ?? throw new ArgumentNullException("dbService");
            this._supportProfilesService = supportProfilesService ?? throw new ArgumentNullException("supportProfilesService");
            this._printProfilesService = printProfilesService ?? throw new ArgumentNullException("printProfilesService");
            this._printSetupsService = printSetupsService ?? throw new ArgumentNullException("printSetupsService");
        }

        /// <summary>
        /// With null or empty ids every merged material is taken; otherwise only those whose Id is
        /// listed, so unknown ids are ignored. Each entry is wrapped in MaterialFull, flagged when
        /// its Id equals the stored default, and the predicate runs after that wrapping. An empty
        /// result, from no matches or from the filter, is a failure rather than an empty success;
        /// for ids ["a","x"] where only "a" exists, one material is returned.
        /// </summary>
        public GenericAPIResponse<GetMaterialsFullResponse> GetMaterials(string[] materialIds = null, Predicate<MaterialFull> filter = null)
        {
            string defaultMaterialId = this._dbService.GetDefault(ConnectivityIssuer.SLA, DefaultType.Material);

            List<ValmemexMaterial> materialList = this._dbService.MergedUserAssets.SLA.Materials;
            List<MaterialFull> materials = (materialIds?.Length > 0 ? materialList.FindAll(m => materialIds.Contains(m.Id)) : materialList)
                .Select(m => new MaterialFull(m, defaultMaterialId == m.Id))
                .ToList();
            if(filter != null)
            {
                materials = materials.FindAll(filter);
            }

            if (materials.IsNullOrEmpty())
            {
                return GenericAPIResponse<GetMaterialsFullResponse>.Failed("unable to fetch materials");
            }

            return GenericAPIResponse<GetMaterialsFullResponse>.Success(new GetMaterialsFullResponse
            {
                Materials = materials
            });
        }

        /// <summary>
        /// Adds materials to the user's own list and saves it. Entries with a null or empty Id get
        /// a new GUID written back into the passed object. An Id already in the list, including one
        /// added earlier in the same batch, is skipped, yet the response still echoes every passed
        /// material, skipped or not.
        /// </summary>
        public GenericAPIResponse<GetMaterialsResponse> CreateMaterials(CreateMaterials materialsData)
        {
            if (materialsData == null)
            {
                return GenericAPIResponse<GetMaterialsResponse>.Failed("missing materials to create");
            }

            List<ValmemexMaterial> materials = this._dbService.UserAssets.SLA.Materials;
            foreach (ValmemexMaterial material in materialsData.Materials)
            {
                if (string.IsNullOrEmpty(material.Id))
                {
                    material.Id = Guid.NewGuid().ToString();
                }
                if (materials.Find(m => m.Id == material.Id) == null)
                {
                    materials.Add(material);
                }
            }
            this._dbService.SetValmemexMaterials(materials);

            return new GenericAPIResponse<GetMaterialsResponse>
            {
                Data = new GetMaterialsResponse
                {
                    Materials = materialsData.Materials
                }
            };
        }

        /// <summary>
        /// Replaces a custom material by Id. Lookup uses UserAssets rather than the merged list, so
        /// a material visible only through the merge reports not found. The old entry is removed
        /// and a new instance built from the argument is appended, so the updated material moves to
        /// the end of the list before it is saved.
        /// </summary>
        public GenericAPIResponse<GetMaterialResponse> UpdateMaterial(ValmemexMaterial material)
        {
            if (material == null)
            {
                return GenericAPIResponse<GetMaterialResponse>.Failed("UpdateMaterialsAsync: no material object passed.");
            }

            List<ValmemexMaterial> materials = this._dbService.UserAssets.SLA.Materials;
            ValmemexMaterial materialToRemove = materials.FirstOrDefault(m => m.Id == material.Id);
            if (materialToRemove == null)
            {
                return GenericAPIResponse<GetMaterialResponse>.Failed("material not found.");
            }
            if (!materialToRemove.IsCustom)
            {
                return GenericAPIResponse<GetMaterialResponse>.Failed("cannot update private material.");
            }
            if (!materials.Remove(materialToRemove))
            {
                return GenericAPIResponse<GetMaterialResponse>.Failed("cannot remove private material.");
            }

            ValmemexMaterial materialToCreate = new ValmemexMaterial(material);
            materials.Add(materialToCreate);
            this._dbService.SetValmemexMaterials(materials);

            return GenericAPIResponse<GetMaterialResponse>.Success(new GetMaterialResponse
            {
                Material = materialToCreate
            });
        }

        /// <summary>
        /// Removes custom materials, optionally together with linked assets, and returns an empty
        /// material list on success.
        /// </summary>
        public GenericAPIResponse<GetMaterialsResponse> DeleteMaterials(string[] materialIds = null, bool includeLinked = true, string userIdentifier = null, ConnectivityIssuer issuer = ConnectivityIssuer.Unknown)
        {
            if (materialIds.IsNullOrEmpty())
            {
                return GenericAPIResponse<GetMaterialsResponse>.Failed("no material ids passed");
            }

            List<ValmemexMaterial> availableMaterials = this._dbService.UserAssets.SLA.Materials;
            // Drops ids that are unknown or not custom in the user's list, so they are ignored
            // without error; if none remain, the method still goes on and saves the unchanged
            // list.
            materialIds = materialIds.Where(id => availableMaterials.Any(m => m.Id == id && m.IsCustom)).ToArray();

            if (includeLinked)
            {
                // Checked after the id filtering and before any deletion, so a missing or
                // non-numeric user identifier, or an issuer whose value is 0, fails with nothing
                // removed. The parsed userId limits print setups and print profiles to the user's
                // own entries.
                if (string.IsNullOrWhiteSpace(userIdentifier) 
                    || !int.TryParse(userIdentifier, out int userId)
                    || ((int)issuer) == 0)
                {
                    return GenericAPIResponse<GetMaterialsResponse>.Failed("If you set the parameter includeLinked to true, it is mandatory to provide the \"user identifier\" and the issuer information.");
                }

                GenericAPIResponse<GetPrintSetupsFullResponse> printSetups = this._printSetupsService.Value.GetPrintSetups(null, printSetup => 
                    ValmemexUserOwnedModel.GetUserEntriesFilter(userId)(printSetup) && materialIds.Contains(printSetup.Material.Id)
                );
                // Each lookup failure returns at once, but deletions from earlier steps are not
                // undone; if the print profile lookup fails, the linked print setups are already
                // gone. The results of the delete calls themselves are not checked.
                if (!printSetups.IsSuccess)
                {
                    return GenericAPIResponse<GetMaterialsResponse>.Failed("Failed at GetPrintSetups Ex:" + printSetups.Errors.Message);
                }
                if (printSetups.Data?.PrintSetups?.Count() > 0)
                {
                    string[] linkedPsIds = printSetups.Data.PrintSetups.Select(setup => setup.Id).ToArray();
                    this._printSetupsService.Value.DeletePrintSetups(linkedPsIds);
                }

                GenericAPIResponse<GetPrintProfilesFullResponse> printProfiles = this._printProfilesService.Value.GetPrintProfiles(null, printProfile =>
                    ValmemexUserOwnedModel.GetUserEntriesFilter(userId)(printProfile) && materialIds.Contains(printProfile.Material.Id)
                );
                if (!printProfiles.IsSuccess)
                {
                    return GenericAPIResponse<GetMaterialsResponse>.Failed("Failed at GetPrintProfiles Ex:" + printProfiles.Errors.Message);
                }
                if (printProfiles.Data?.Profiles?.Count() > 0)
                {
                    string[] linkedPpIds = printProfiles.Data.Profiles.Select(printProfile => printProfile.Id).ToArray();

                    this._printProfilesService.Value.DeleteProfiles(linkedPpIds);
                }

                // Support profiles are matched by material id within the issuer only, without the
                // user filter applied to setups and profiles.
                GenericAPIResponse<System.Collections.Generic.IEnumerable<SupportProfile>> supportProfiles = this._supportProfilesService.Value.GetAll(issuer, supportProfile => materialIds.Contains(supportProfile.MaterialId));
                if (!supportProfiles.IsSuccess)
                {
                    return GenericAPIResponse<GetMaterialsResponse>.Failed("Failed at GetAll Ex:" + supportProfiles.Errors.Message);
                }
                if (supportProfiles.Data?.Count() > 0)
                {
                    string[] linkedPsIds = supportProfiles.Data.Select(supportProfile => supportProfile.Id).ToArray();

                    this._supportProfilesService.Value.Delete(linkedPsIds, issuer);
                }
            }

            // Runs whether or not includeLinked is set; ids were already reduced to existing
            // custom materials, and the list is saved once after the loop.
            foreach (string material in materialIds)
            {
                ValmemexMaterial materialToRemove = availableMaterials.FirstOrDefault(m => m.Id == material);
                if (materialToRemove != null && materialToRemove.IsCustom)
                {
                    availableMaterials.Remove(materialToRemove);
                }
            }
            this._dbService.SetValmemexMaterials(availableMaterials);

            return GenericAPIResponse<GetMaterialsResponse>.Success(new GetMaterialsResponse
            {
                Materials = new List<ValmemexMaterial>()
            });
        }

        /// <summary>
        /// Accepts any id in the merged list, including non-custom materials, and stores it as the
        /// SLA default that GetMaterials uses to flag MaterialFull entries.
        /// </summary>
        public GenericAPIResponse<bool> SetAsDefault(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return GenericAPIResponse<bool>.Failed("no material id passed");
            }

            if (this._dbService.MergedUserAssets.SLA.Materials.All(material => material.Id != id))
            {
                return GenericAPIResponse<bool>.Failed("material not found");
            }

            this._dbService.SetDefault(ConnectivityIssuer.SLA, DefaultType.Material, id);

            return GenericAPIResponse<bool>.Success(true);
        }

        /// <summary>
        /// Searches the merged list; the null-conditional chain returns null when the merged
        /// assets, the SLA section or its material list is null, as well as when no Id matches.
        /// </summary>
        public ValmemexMaterial FindMaterialById(string id)
        {
            return this._dbService
                .MergedUserAssets
                ?.SLA
                ?.Materials
                ?.FirstOrDefault(material => material.Id == id);
        }
    }
}
