namespace ZaldeRio.Messages.CommonMessages
{
    /// <summary>
    /// Status the engine returns for a tray whose validation found invalid bodies.
    /// </summary>
    public static class Status_Codes
    {
        public const int ErrorBadScene = (int)ValidateAndSliceResult.ValidationRc.ErrorValidate;
    }

    /// <summary>
    /// Why a body is invalid, as reported per item in ValidateAndSliceResult.InvalidBodies.
    /// </summary>
    public static class BodyValidationStatus
    {
        public const int BodyIntersectPlatform = 1;
        public const int BodyOutOfTrayBoundsInXZPlane = 2;
        public const int BodyOutOfTrayHeightBounds = 3;
    }
}
