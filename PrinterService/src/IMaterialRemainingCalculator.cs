namespace PrinterService
{
    /// <summary>
    /// An interface for calculating predicted remaining material amounts from knowledge of a printer's current material profile loadings and job material estimates.
    /// </summary>
    public interface IMaterialRemainingCalculator
    {
        /// <summary>
        /// isMultiExtruder is passed on so the matching strategy can pair each job material with
        /// several printer materials.
        /// </summary>
        JobMaterialEstimateInfo Calculate(JobMaterialInfo jobMaterialInfo, IPrinterMaterialAndJobMaterialMatchingStrategy materialMatchingStrategy, bool isMultiExtruder = false);
        /// <summary>
        /// Uses a default matching strategy (IPrinterMaterialAndJobMaterialMatchingStrategy)
        /// </summary>
        /// <param name="jobMaterialInfo"></param>
        /// <param name="isMultiExtruder"></param>
        /// <returns></returns>
        JobMaterialEstimateInfo Calculate(JobMaterialInfo jobMaterialInfo, bool isMultiExtruder = false);
    }
}
