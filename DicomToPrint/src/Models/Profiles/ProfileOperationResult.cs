/*
 * Immutable outcome of a profiles operation that only the factories can create, so a success
 * always has no messages and a failure always has a null entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace DicomToPrint.Models.Profiles
{
    /// <summary>The outcome of a profiles operation: the affected entry, or a status with its messages.</summary>
    public class ProfileOperationResult
    {
        private ProfileOperationResult(ProfileOperationStatus status, ProfileEntry entry, IEnumerable<string> messages)
        {
            Status = status;
            Entry = entry;
            // Copies the messages, so later changes to the caller's sequence do not show here; a
            // null sequence makes ToList throw.
            Messages = messages.ToList();
        }

        public ProfileOperationStatus Status { get; }
        public ProfileEntry Entry { get; }
        public IReadOnlyList<string> Messages { get; }
        public bool IsSuccess => Status == ProfileOperationStatus.Success;

        public static ProfileOperationResult Success(ProfileEntry entry)
        {
            return new ProfileOperationResult(ProfileOperationStatus.Success, entry, new string[0]);
        }

        public static ProfileOperationResult Failure(ProfileOperationStatus status, string message)
        {
            return new ProfileOperationResult(status, null, new[] { message });
        }

        public static ProfileOperationResult Failure(ProfileOperationStatus status, IEnumerable<string> messages)
        {
            return new ProfileOperationResult(status, null, messages);
        }
    }
}
