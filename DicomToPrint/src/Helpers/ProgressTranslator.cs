using System;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Helper that translates processor progress callback values into the
    /// UI progress bar range (0-100), so the conversion can be unit-tested
    /// without instantiating WPF.
    ///
    /// Progress may arrive either as a fraction in [0 .. 1] or as a
    /// percentage already scaled to [0 .. 100]. This converter accepts
    /// either scale and emits a percentage in [0 .. 100].
    /// </summary>
    public static class ProgressTranslator
    {
        /// <summary>
        /// Translate a raw progress value into a UI-friendly
        /// percentage in [0 .. 100]. Returns <c>null</c> when the value cannot
        /// be interpreted (callers should leave the UI value untouched in
        /// that case). Handles the [0 .. 1] scale and the pre-scaled
        /// [0 .. 100] scale.
        /// </summary>
        public static double? ToAbsolutePercentage(object rawProgress)
        {
            if (rawProgress == null) return null;
            try
            {
                // Values that cannot be converted throw here and fall to the catch, which returns
                // null.
                double value = Convert.ToDouble(rawProgress);
                if (double.IsNaN(value) || double.IsInfinity(value)) return null;
                if (value < 0) return null;
                // Values in (0, 1] are read as fractions, so 0.25 becomes 25. Zero stays 0. Larger
                // values are taken as percentages, so 42 stays 42 and 250 is clamped to 100.
                if (value > 0 && value <= 1.0)
                {
                    value = value * 100.0;
                }
                if (value > 100.0) value = 100.0;
                return value;
            }
            catch
            {
                return null;
            }
        }
    }
}
