/*
 * Picks a culture-specific variant of an existing file from the current thread's UI culture,
 * trying the full culture name, then its parent, then keeping the given path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;

/////////////////////////////////////////////////////////////////////

namespace ModelServerTypes
{
	/// <summary>
	/// Helpers for locating localized versions of files.
	/// </summary>
	[Serializable]
	public class IntlUtil
	{
		public static string LocalizeFilename(string sFullFilename)
		{
			string sResult = sFullFilename;
			// A missing base file returns the path unchanged, without trying any variants.
			if (File.Exists(sFullFilename))
			{
				CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
				// en-US keeps the base file. With fr-CA, "docs\guide.htm" tries
				// "docs\guide.fr-CA.htm" and then "docs\guide.fr.htm".
				if (culture.Name != "en-US")
				{
					string sLocalized = InsertBeforeExtension(sResult, culture.Name);
					if (File.Exists(sLocalized))
					{
						sResult = sLocalized;
					}
					else if (!culture.IsNeutralCulture)
					{
						sLocalized = InsertBeforeExtension(sResult, culture.Parent.Name);
						if (File.Exists(sLocalized))
						{
							sResult = sLocalized;
						}
					}
				}
			}
			return sResult;
		}

		public static string InsertBeforeExtension(string sFilename, string sInsertion)
		{
			string sName = string.Format("{0}.{1}{2}", Path.GetFileNameWithoutExtension(sFilename), sInsertion, Path.GetExtension(sFilename));
			return Path.Combine(Path.GetDirectoryName(sFilename), sName);
		}

		public IntlUtil()
		{
		}
	}
}
