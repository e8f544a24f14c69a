/*
 * Valmemex tray description using the base profile types, with one extra platform-support flag.
 */
namespace TrayData
{
    public class ValmemexTraySpecification : Description<PrinterProfile, MaterialProfile, PrintProfile>
    {
        public bool OnePlatformSupport { get; set; }
    };
}
