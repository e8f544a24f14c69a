/*
 * Groups everything a profiles file holds under one schema version; the lists are settable, so a
 * reader may leave any of them null.
 */
using System.Collections.Generic;

namespace DicomToPrint.Models.Profiles
{
    /// <summary>The JSON document of a profiles file.</summary>
    public class ProfilesDocument
    {
        public int SchemaVersion { get; set; }
        public IList<Profile> Profiles { get; set; }
        public IList<DefaultSelection> DefaultSelections { get; set; }
        public IList<DescriptionOverride> DescriptionOverrides { get; set; }
    }
}
