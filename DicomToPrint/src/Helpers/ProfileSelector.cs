using System;
using System.Collections.Generic;
using System.Linq;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Deterministic CBCT profile auto-selector.
    /// Given a DICOM CT tube voltage (kVp), returns the best-matching
    /// <see cref="ProfileEntry"/>, or <c>null</c> when no usable profile is supplied.
    ///
    /// Algorithm:
    /// <list type="number">
    /// <item>Ignore null entries and entries without a profile.</item>
    /// <item>Group the profiles by their <c>CtTubeVoltage</c> and compute the
    /// absolute delta between that voltage and the supplied kVp.</item>
    /// <item>Pick the group with the smallest delta; on a tie prefer the
    /// higher <c>CtTubeVoltage</c>.</item>
    /// <item>Within the chosen group return the entry flagged as
    /// <c>IsDefault</c>, otherwise the first entry.</item>
    /// </list>
    /// </summary>
    public static class ProfileSelector
    {
        public static ProfileEntry SelectForKvp(IEnumerable<ProfileEntry> profiles, int dicomKvp)
        {
            // A null sequence returns null, just like an empty or all-null one, so callers only
            // need a single null check.
            if (profiles == null) return null;

            var cbct = profiles
                .Where(e => e != null && e.Profile != null)
                .ToList();

            if (cbct.Count == 0) return null;

            // Group by kVp value so ties on voltage are resolved deterministically.
            var nearestGroup = cbct
                .GroupBy(e => e.Profile.CtTubeVoltage)
                .OrderBy(g => Math.Abs(g.Key - dicomKvp))
                .ThenByDescending(g => g.Key)
                .First();

            // Each group holds at least one entry, so First() cannot throw. If several entries are
            // flagged IsDefault, the first in input order wins. Example: for 95 kVp with groups at
            // 90 and 100, both deltas are 5 and the 100 group wins; for 92 kVp the 90 group wins.
            var list = nearestGroup.ToList();
            return list.FirstOrDefault(e => e.IsDefault) ?? list.First();
        }
    }
}
