/*
 * Exposes five user-scoped string settings as typed properties over the ApplicationSettingsBase
 * indexer; each reads as an empty string until it is set.
 */
using System.Configuration;

namespace VoxelFileCreateUtil.Properties
{
  /// <summary>
  /// The user's last choices, kept between runs.
  /// </summary>
  internal sealed class Settings : ApplicationSettingsBase
  {
    /// <summary>
    /// Synchronized wraps the one shared instance so its indexer can be used from several threads,
    /// and Default always returns that same instance.
    /// </summary>
    private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

    public static Settings Default { get { return defaultInstance; } }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string lastSlicesFolder
    {
      // The key must match the property name exactly, because the indexer looks values up by
      // setting name.
      get { return (string)this["lastSlicesFolder"]; }
      set { this["lastSlicesFolder"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string lastIccProfile
    {
      get { return (string)this["lastIccProfile"]; }
      set { this["lastIccProfile"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string lastIccProfileFolder
    {
      get { return (string)this["lastIccProfileFolder"]; }
      set { this["lastIccProfileFolder"] = value; }
    }

    /// <summary>
    /// Resolutions are stored as text, so an unset value reads as "" rather than 0.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string pixelResolutionX
    {
      get { return (string)this["pixelResolutionX"]; }
      set { this["pixelResolutionX"] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string pixelResolutionY
    {
      get { return (string)this["pixelResolutionY"]; }
      set { this["pixelResolutionY"] = value; }
    }
  }
}
