/*
 * Fixes the Description generic to Origin printer and material profiles with the plain print
 * profile.
 */
namespace TrayData
{ 
    public class OriginTraySpecification : Description<OriginPrinterProfile, OriginMaterialProfile, PrintProfile>
    {
    }
}
