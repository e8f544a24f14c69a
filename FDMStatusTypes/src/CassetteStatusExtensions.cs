/*
 * Converts status text to CassetteStatus and compares statuses by their enum order.
 */
using System;

namespace FDMStatusTypes
{
    public static class CassetteStatusExtensions
    {
        public static CassetteStatus Parse(this string? status)
        {
            if (status == null)
                status = "";

            // Matching ignores case and spaces only, so "Not Loaded" gives NotLoaded; null and
            // empty also give NotLoaded, and any other text throws ApplicationException quoting
            // the original input.
            var result = status.ToLowerInvariant().Replace(" ", string.Empty) switch
            {
                "active" => CassetteStatus.Active,
                "loaded" => CassetteStatus.Loaded,
                "notloaded" or "" => CassetteStatus.NotLoaded,
                "idle" => CassetteStatus.Idle,
                "empty" => CassetteStatus.Empty,
                "loadwarming" => CassetteStatus.LoadWarming,
                "loading" => CassetteStatus.Loading,
                "unloading" => CassetteStatus.Unloading,
                "unloadwarming" => CassetteStatus.UnloadWarming,
                _ => throw new ApplicationException(string.Format("Unrecognized cassette status in Parse method: [{0}]", status)),
            };
            return result;
        }

        public static bool MoreActive(this CassetteStatus stat1, CassetteStatus stat2)
        {
            // Relies on the numeric order of CassetteStatus members, so reordering that enum
            // changes the result.
            return stat1 > stat2;
        }
    }
}
