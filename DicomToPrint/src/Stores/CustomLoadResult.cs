using System.Collections.Generic;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Stores
{
    /// <summary>
    /// Describes the result of attempting to load the optional custom calibration folder.
    /// </summary>
    public sealed class CustomLoadResult
    {
        /// <summary>
        /// This overload is for failures; it leaves defaults and overrides null, and the main
        /// constructor turns them into empty lists.
        /// </summary>
        private CustomLoadResult(
            CustomLoadStatus status,
            IList<ProfileEntry> profiles,
            bool canPersist,
            string message)
            : this(status, profiles, null, null, canPersist, message)
        {
        }

        private CustomLoadResult(
            CustomLoadStatus status,
            IList<ProfileEntry> profiles,
            IList<DefaultSelection> defaultSelections,
            IList<DescriptionOverride> descriptionOverrides,
            bool canPersist,
            string message)
        {
            Status = status;
            // No list property is ever null, so callers can enumerate without checks.
            Profiles = profiles ?? new List<ProfileEntry>();
            DefaultSelections = defaultSelections ?? new List<DefaultSelection>();
            DescriptionOverrides = descriptionOverrides ?? new List<DescriptionOverride>();
            CanPersist = canPersist;
            Message = message;
        }

        /// <summary>
        /// Gets the outcome of the load attempt.
        /// </summary>
        public CustomLoadStatus Status { get; private set; }
        /// <summary>
        /// Gets the materials successfully loaded from the custom folder.
        /// </summary>
        public IList<ProfileEntry> Profiles { get; private set; }
        /// Gets the optional mutable catalog defaults loaded from the custom folder.
        public IList<DefaultSelection> DefaultSelections { get; private set; }
        /// Gets the optional mutable catalog description overrides loaded from the custom folder.
        public IList<DescriptionOverride> DescriptionOverrides { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the loaded materials can be copied to the active directory.
        /// </summary>
        public bool CanPersist { get; private set; }

        /// <summary>
        /// Gets the user-facing status message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Creates a failed result.
        /// </summary>
        /// <param name="loadStatus">The failure category.</param>
        /// <param name="canPersist">A value indicating whether persistence should be offered.</param>
        /// <param name="message">A user-facing description.</param>
        /// <returns>A result that contains no loaded materials.</returns>
        public static CustomLoadResult Failure(CustomLoadStatus loadStatus, bool canPersist, string message = null)
        {
            // A failure always carries an empty profile list, yet it can still offer persistence
            // through canPersist.
            return new CustomLoadResult(
                loadStatus,
                new List<ProfileEntry>(),
                canPersist,
                message);
        }

        /// <summary>
        /// Creates a successful result.
        /// </summary>
        /// <param name="profiles">The loaded materials.</param>
        /// <param name="canPersist">A value indicating whether persistence should be offered.</param>
        /// <param name="message">A user-facing description.</param>
        /// <returns>A result that contains the loaded materials.</returns>
        public static CustomLoadResult Success(IList<ProfileEntry> profiles, IList<DefaultSelection> defaultSelections,
            IList<DescriptionOverride> descriptionOverrides, bool canPersist, string message = null)
        {
            // Success always uses the Loaded status, and null lists passed in become empty lists.
            return new CustomLoadResult(
                CustomLoadStatus.Loaded,
                profiles,
                defaultSelections,
                descriptionOverrides,
                canPersist,
                message);
        }
    }
}
