using System.Collections.Generic;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Catalogue-level access to read-only and user-editable CBCT profiles.
    /// </summary>
    public interface IProfilesService
    {
        IList<ProfileEntry> GetAll();

        IList<ProfileEntry> GetBrisaviaProfiles();

        IList<ProfileEntry> GetCustomProfiles();

        /// <summary>
        /// Looks up a profile across both the Brisavia and custom sets.
        /// </summary>
        ProfileEntry GetById(string profileId);

        /// <summary>
        /// Mutations report their outcome through ProfileOperationResult rather than a bare bool.
        /// </summary>
        ProfileOperationResult CreateCustomProfile(Profile profile);

        ProfileOperationResult UpdateCustomProfile(Profile profile);

        ProfileOperationResult DeleteCustomProfile(string profileId);

        /// <summary>
        /// Copies an existing profile under a new id into the custom library.
        /// </summary>
        ProfileOperationResult CloneAsCustom(string sourceProfileId, string newProfileId);

        ProfileOperationResult Reload();

        /// <summary>
        /// Marks <paramref name="profileId"/> as the default profile for the supplied
        /// CT tube voltage.
        /// </summary>
        ProfileOperationResult SetDefaultProfile(int ctTubeVoltage, string profileId);

        ProfileOperationResult SetBrisaviaDescription(string profileId, string description);
    }
}
