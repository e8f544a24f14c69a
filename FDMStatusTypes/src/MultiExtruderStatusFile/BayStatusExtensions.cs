/*
 * Turns status text into MaterialBayStatus values and compares two statuses by their underlying
 * enum values.
 */
using System;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /// <summary>
    /// Extensions for the cassette item.
    /// </summary>
    public static class BayStatusExtensions
    {
        // parses the string of enum and builds the status out of it. 
        public static MaterialBayStatus Parse(this string status)
        {
            // Null is treated as empty text, which the switch below maps to NotLoaded rather than
            // throwing.
            if (status == null) { status = ""; }
            MaterialBayStatus newStatus;
            // Matching ignores case and spaces, so "Not Loaded" becomes "notloaded" and yields
            // NotLoaded; only spaces are removed, not tabs or other whitespace.
            switch (status.ToLowerInvariant().Replace(" ", string.Empty))
            {
                case "active":
                {
                    newStatus = MaterialBayStatus.Active;
                    break;
                }
                case "loaded":
                {
                    newStatus = MaterialBayStatus.Loaded;
                    break;
                }
                case "notloaded":
                case "":
                {
                    newStatus = MaterialBayStatus.NotLoaded;
                    break;
                }
                case "emptybay":
                {
                    newStatus = MaterialBayStatus.EmptyBay;
                    break;
                }
                default:
                    // The message shows the text as it was passed in, or empty brackets if it was
                    // null.
                    throw new ApplicationException($"Unrecognized cassette status in Parse method: [{status}]");
            }

            return newStatus;
        }

        public static bool MoreActive(this MaterialBayStatus stat1, MaterialBayStatus stat2)
        {
            // The result depends only on the numeric order of the enum members; equal statuses
            // give false.
            return stat1 > stat2;
        }
    }
}
