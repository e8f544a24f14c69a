namespace DicomToPrint.Views.Controls
{
    /// <summary>
    /// Numeric input type for <see cref="NumericInput"/>.
    /// </summary>
    public enum NumericInputType
    {
        /// <summary>
        /// Integer is the first member and therefore the default value.
        /// </summary>
        Integer,
        Decimal
    }
}
