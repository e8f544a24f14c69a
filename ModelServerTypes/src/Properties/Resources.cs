/*
 * Looks up localized strings, here SubjectPrefix, through one shared ResourceManager, using the
 * culture set in Culture.
 */
using System.Globalization;
using System.Resources;

namespace ModelServerTypes.Properties
{
	/// <summary>
	/// The strings of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		static readonly ResourceManager Manager = new ResourceManager(typeof(Resources));

		/// <summary>
		/// When left null, GetString falls back to the current UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string SubjectPrefix => Manager.GetString(nameof(SubjectPrefix), Culture);
	}
}
