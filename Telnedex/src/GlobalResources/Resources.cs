/*
 * Looks up localized strings by name from the embedded resources, in the culture held in Culture.
 */
using System.Globalization;
using System.Resources;

namespace Telnedex.GlobalResources
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Built from this type, the manager finds the resources by the class's full name in its
        /// assembly.
        /// </summary>
        static readonly ResourceManager Manager = new ResourceManager(typeof(Resources));

        /// <summary>
        /// When null, GetString falls back to the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string JobProc_StartingOperation => Manager.GetString(nameof(JobProc_StartingOperation), Culture);

        internal static string JobProc_Done => Manager.GetString(nameof(JobProc_Done), Culture);
    }
}
