using Telnedex;
using Telnedex.Model;

namespace PeldenorAPI.Interop
{
    /// <summary>
    /// The text fields of a build file's header, as the service reports them.
    /// </summary>
    internal static class CmbHeaderStrings
    {
        /// <summary>
        /// The build mode without the padding of the engine's fixed-size field.
        /// </summary>
        public static string Translate(this string buildMode)
        {
            return buildMode.Trim();
        }

        /// <summary>
        /// The part build style under its PartBuildStyles name, whatever its case in the file;
        /// a style outside that list is kept as written.
        /// </summary>
        public static string Map(this string partBuildStyle)
        {
            var style = partBuildStyle.Trim().MapOptional<PartBuildStyles>();
            return style?.ToString() ?? partBuildStyle.Trim();
        }
    }
}
