/*
 * Exposes system information through a single GetMac query.
 */
namespace GathererRefactor.Util
{
    public interface ISystemUtilService
    {
        string GetMac();
    }
}
