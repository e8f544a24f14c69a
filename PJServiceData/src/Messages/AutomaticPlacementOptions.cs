namespace PJService.Data.Messages
{
    /// <summary>
    /// Options for automatic placement procedures.
    /// </summary>
    public class AutomaticPlacementOptions
    {
        /// <summary>
        /// The default support factor is 0 and the default maximum is 2, giving the documented
        /// range of 0 to 2.
        /// </summary>
        public const int DEFAULT_SUPPORT_FACTOR = 0;
        public const int DEFAULT_SUPPORT_FACTOR_MAX_VALUE = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementOptions"/> class with default values.
        /// </summary>
        public AutomaticPlacementOptions()
        {
            this.SupportFactor = DEFAULT_SUPPORT_FACTOR;
            this.SupportFactorMaxValue = DEFAULT_SUPPORT_FACTOR_MAX_VALUE;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementOptions"/> class
        /// with a support factor with max value = DEFAULT_SUPPORT_FACTOR_MAX_VALUE.
        /// </summary>
        /// <param name="supportFactor">A support factor.</param>
        public AutomaticPlacementOptions(int supportFactor)
        {
            this.SupportFactor = supportFactor;
            this.SupportFactorMaxValue = DEFAULT_SUPPORT_FACTOR_MAX_VALUE;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticPlacementOptions"/> class
        /// </summary>
        /// <param name="supportFactor">A support factor.</param>
        /// <param name="supportFactorMaxValue">A maximum value for the support factor.</param>
        public AutomaticPlacementOptions(int supportFactor, int supportFactorMaxValue)
        {
            // Neither value is checked, so a factor above its maximum, or a negative one, is
            // stored as given.
            this.SupportFactor = supportFactor;
            this.SupportFactorMaxValue = supportFactorMaxValue;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the support factor.
        /// </summary>
        /// <value>
        /// The support factor from 0 to 2.
        /// </value>
        public int SupportFactor { get; set; }

        /// <summary>
        /// Gets or sets the support factor max.
        /// </summary>
        /// <value>
        /// The support factor max.
        /// </value>
        public int SupportFactorMaxValue { get; set; }

        #endregion
    }
}
