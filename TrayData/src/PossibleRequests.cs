/*
 * Operation kinds a combined request can list, in numbering order from 0.
 */
namespace TrayData
{
    public enum PossibleRequests
    {
        AutoRotation,
        GenAnchors,
        GenSupport,
        Placement
    };
}
