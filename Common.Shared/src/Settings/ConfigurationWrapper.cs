/*
 * Exposes a NameValueCollection of app settings, where GetSetting returns a key's value or an
 * empty string when the key is absent.
 */
using System.Collections.Specialized;
using System.Linq;

namespace Common.Shared.Settings
{
    public class ConfigurationWrapper : IConfigurationWrapper
	{
		private readonly NameValueCollection _appSettings;

		public ConfigurationWrapper(NameValueCollection appSettings)
		{
            _appSettings = appSettings;
		}

		public NameValueCollection AppSettings
		{
			get{return _appSettings;}
		}

		public string GetSetting(string key)
		{
            // Contains uses case-sensitive equality, so a key that differs only in case returns an
            // empty string.
            if(AppSettings.AllKeys.Contains(key))
                return AppSettings[key];

			return string.Empty;
		}
	}
}
