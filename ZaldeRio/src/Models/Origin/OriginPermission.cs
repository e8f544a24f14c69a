/*
 * Permission values. HasMaterialsAccess is set to 1, which leaves zero without a name.
 */
namespace ZaldeRio.Models.Origin
{
    public enum OriginPermission
    {
        HasMaterialsAccess = 1
    }
}
