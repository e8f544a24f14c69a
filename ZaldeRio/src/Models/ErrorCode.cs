using ZaldeRio.Common;

namespace ZaldeRio.Models
{
    /// <summary>
    /// Error codes of the Origin services, as the API reports them (OriginConsts.OriginApiErrors).
    /// </summary>
    public static class ErrorCode
    {
        public const int BadRequest = OriginConsts.OriginApiErrors.UnableToMoveMaterialToCollection;
        public const int InvalidDll = OriginConsts.OriginApiErrors.UnableToGetPrintEstimation;
    }
}
