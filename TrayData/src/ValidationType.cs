/*
 * Outcomes of checking an item's placement against the tray and other items.
 */
namespace TrayData
{
    public enum ValidationType
    {
        Valid,
        OutOfTray,
        IntersectWithOther,
        IntersectPlatform,
        OutOfTrayBoundsInXZPlane,
        OutOfTrayBoundsInYAxis
    }
}
