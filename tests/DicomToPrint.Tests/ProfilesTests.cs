/*
 * Exercises ProfilesService, both through CalibrationViewModel and directly, over a fresh
 * Workspace whose four read-only Brisavia profiles come with the test binaries. Custom profiles
 * are added, edited, cloned, made default and deleted. Each change is checked by building a second
 * service that rereads the files. The other tests cover the refusals the service reports as status
 * codes, and recovery from a custom file that no longer parses.
 */
using System.IO;
using System.Linq;
using DicomToPrint.Models.Profiles;
using DicomToPrint.ViewModels;
using Xunit;

namespace DicomToPrint.Tests
{
    public class ProfilesTests
    {
        [Fact]
        public void CustomProfilesAreCreatedUpdatedClonedDefaultedDescribedAndDeleted()
        {
            using (var workspace = new Workspace())
            {
                var vm = new CalibrationViewModel(workspace.NewProfilesService(), new ConfirmAll());
                // A new workspace has no custom profiles yet, so only the four shipped rows show.
                Assert.Equal(4, vm.Profiles.Count);
                Assert.All(vm.Profiles, row => Assert.True(row.IsReadOnly));

                vm.AddProfileCommand.Execute(null);
                // Confirming the draft saves it and clears DraftRow.
                CalibrationProfileViewModel draft = vm.DraftRow;
                draft.CtTubeVoltage = 120;
                draft.TissueMatrix = -50;
                draft.MixingCoating = 100;
                draft.RadioMatrix = 250;
                draft.ConfirmCommand.Execute(null);
                Assert.Null(vm.DraftRow);

                // The confirmed draft is now the only writable row.
                CalibrationProfileViewModel custom = vm.Profiles.Single(r => !r.IsReadOnly);
                custom.RadioMatrix = 260;
                custom.ConfirmCommand.Execute(null);
                // Cloning the 100 kVp Brisavia profile adds a writable copy with its values, which
                // are checked after the reload.
                vm.Profiles.Single(r => r.Id == "brisavia-100-kvp").CloneCommand.Execute(null);
                // custom is a 120 kVp profile, so making it default takes the 120 kVp default away
                // from brisavia-120-kvp.
                vm.Profiles.Single(r => r.Id == custom.Id).IsDefault = true;
                CalibrationProfileViewModel brisavia80 = vm.Profiles.Single(r => r.Id == "brisavia-80-kvp");
                // A description is kept even for a read-only Brisavia row.
                brisavia80.Description = "Paediatric";
                brisavia80.ConfirmCommand.Execute(null);

                // A new service reads it all back from the custom file.
                var reloaded = new CalibrationViewModel(workspace.NewProfilesService(), new ConfirmAll());
                // Four Brisavia rows, plus the custom profile and the clone, make six.
                Assert.Equal(6, reloaded.Profiles.Count);
                CalibrationProfileViewModel saved = reloaded.Profiles.Single(r => r.Id == custom.Id);
                Assert.Equal(260, saved.RadioMatrix);
                Assert.True(saved.IsDefault);
                Assert.False(reloaded.Profiles.Single(r => r.Id == "brisavia-120-kvp").IsDefault);
                Assert.Equal("Paediatric", reloaded.Profiles.Single(r => r.Id == "brisavia-80-kvp").Description);
                // The clone is found by its 100 kVp, since the test does not know its id.
                CalibrationProfileViewModel clone = reloaded.Profiles.Single(r => !r.IsReadOnly && r.CtTubeVoltage == 100);
                Assert.Equal(new int?[] { -100, 175, 400 }, new[] { clone.TissueMatrix, clone.MixingCoating, clone.RadioMatrix });

                saved.DeleteCommand.Execute(null);
                Assert.Equal(5, reloaded.Profiles.Count);
                // With the custom default deleted, the 120 kVp default falls back to
                // brisavia-120-kvp.
                Assert.True(reloaded.Profiles.Single(r => r.Id == "brisavia-120-kvp").IsDefault);
            }
        }

        [Fact]
        public void ReadOnlyProfilesDuplicateIdsBadOrderAndForeignKvpDefaultsAreRefused()
        {
            using (var workspace = new Workspace())
            {
                var service = workspace.NewProfilesService();
                var profile = new Profile { Id = "brisavia-120-kvp", CtTubeVoltage = 120, TissueMatrix = 0, MixingCoating = 100, RadioMatrix = 200 };

                // Reusing a Brisavia id is a conflict, and editing or deleting a Brisavia profile
                // is refused as read-only.
                Assert.Equal(ProfileOperationStatus.Conflict, service.CreateCustomProfile(profile).Status);
                Assert.Equal(ProfileOperationStatus.ReadOnly, service.UpdateCustomProfile(profile).Status);
                Assert.Equal(ProfileOperationStatus.ReadOnly, service.DeleteCustomProfile(profile.Id).Status);
                // The profile is for 120 kVp, so it cannot become the default for 100 kVp.
                Assert.Equal(ProfileOperationStatus.ValidationFailed, service.SetDefaultProfile(100, profile.Id).Status);

                profile.Id = "mine";
                // The thresholds 0, 300, 200 are no longer ascending, so validation refuses them
                // and nothing reaches the custom file.
                profile.MixingCoating = 300;
                Assert.Equal(ProfileOperationStatus.ValidationFailed, service.CreateCustomProfile(profile).Status);
                Assert.Empty(service.GetCustomProfiles());
            }
        }

        [Fact]
        public void ACorruptCustomFileIsSetAsideAndTheBrisaviaProfilesStillLoad()
        {
            using (var workspace = new Workspace())
            {
                var profile = new Profile { Id = "mine", CtTubeVoltage = 90, TissueMatrix = 0, MixingCoating = 100, RadioMatrix = 200 };
                // Writes a valid custom file first, so there is one to corrupt.
                Assert.True(workspace.NewProfilesService().CreateCustomProfile(profile).IsSuccess);
                // Cuts the JSON off midway so it cannot parse.
                File.WriteAllText(workspace.Paths.CustomProfilesFilePath, "{ \"Profiles\": [ { \"Id\": ");
                var service = workspace.NewProfilesService();

                ProfileOperationResult result = service.Reload();

                // Reload reports the corruption rather than throwing. It keeps only the Brisavia
                // profiles and moves the bad file aside under a Profiles.Custom.corrupt.*.json
                // name.
                Assert.Equal(ProfileOperationStatus.CorruptData, result.Status);
                Assert.Equal(4, service.GetAll().Count);
                Assert.All(service.GetAll(), entry => Assert.Equal(ProfileSource.Brisavia, entry.Source));
                Assert.Single(Directory.GetFiles(workspace.Paths.CustomProfilesDirectoryPath, "Profiles.Custom.corrupt.*.json"));
                // With the bad file set aside, "mine" can be created again without a conflict.
                Assert.True(service.CreateCustomProfile(profile).IsSuccess);
            }
        }
    }
}
