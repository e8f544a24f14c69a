/*
 * Contract exposing the raw application settings and single-key lookup, keyed by
 * ConfigurationConstants values.
 */
using System.Collections.Specialized;

namespace Common.Shared.Settings
{
    public interface IConfigurationWrapper
    {
        NameValueCollection AppSettings { get; }
        string GetSetting(string key);
    }
}
