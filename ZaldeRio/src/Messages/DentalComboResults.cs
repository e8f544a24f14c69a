namespace ZaldeRio.Messages
{
    /// <summary>
    /// Groups the results from each stage, and any stage left unset stays null.
    /// </summary>
    public class DentalComboResults
    {
        /// <summary>
        /// Results thrown by the SupportGenerationResult operation.
        /// </summary>
        public SupportGenerationResult SupportGenerationResult { get; set; }

        /// <summary>
        /// Results thrown by the AutoRotation processor.
        /// </summary>
        public AutoPlacementResult AutoRotationResult { get; set; }

        /// <summary>
        /// Results thrown by the AnchorGeneration processor.
        /// </summary>
        public AnchorPointsResult AnchorPointsResult { get; set; }

        /// <summary>
        /// Results thrown by the AutoPlacement processor.
        /// </summary>
        public AutoPlacementResult PlacementResults { get; set; }
    }
}
