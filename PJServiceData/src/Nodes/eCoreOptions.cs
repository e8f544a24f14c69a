/*
 * Non-zero values 1, 2 and 4 each occupy a distinct bit.
 */
namespace PJService.Data.Nodes
{
    public enum eCoreOptions
    {
        NoCore = 0,

        OpaqueCore = 1,

        ClearCore = 2,

        RigidCore = 4
    }
}
