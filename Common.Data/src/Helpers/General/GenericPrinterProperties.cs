namespace Common.Data.Helpers.General
{
    /// <summary>
    /// Keys of the printer extra details that the job manager caches.
    /// </summary>
    public static class GenericPrinterProperties
    {
        public const string TRAY_TYPE_ID_KEY = "TrayTypeId";
        public const string HAS_UV_KIT = "HasUVKit";
        public const string UV_TYPE = "UVType";
        public const string MATERIAL_CHANNELS_NUMBER = "MaterialChannelsNumber";
        public const string SUPPORT_CHANNELS_NUMBER = "SupportChannelsNumber";
    }
}
