using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DicomToPrint.Converters
{
    /// <summary>
    /// Formats a nullable numeric DICOM input for the diagnostic Display label.
    /// When the underlying value is missing the converter returns an
    /// em-dash placeholder.
    /// Otherwise it renders the value thousand-separated using the binding culture;
    /// when a .NET format string is supplied via
    /// <see cref="IValueConverter.Convert(object, System.Type, object, System.Globalization.CultureInfo)"/>
    /// parameter (e.g. "{0:N0}") the converter delegates to that pattern.
    /// </summary>
    public sealed class NullableIntDisplayConverter : IValueConverter
    {
        private const string EmDash = "—";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed int, including long or double, shows the dash.
            int? v = value as int?;
            if (!v.HasValue)
            {
                return EmDash;
            }

            string format = parameter as string;
            if (string.IsNullOrEmpty(format))
            {
                // For example, 12345 renders as "12,345" under an English culture.
                return v.Value.ToString("N0", culture);
            }

            // The parameter is used as a composite format, so it needs a "{0:...}" placeholder;
            // text without a placeholder is returned as-is.
            return string.Format(culture, format, v.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Bidirectional converter between a nullable <see cref="int"/> view-model
    /// property and the editable <see cref="System.Windows.Controls.TextBox"/>
    /// content backing the per-field CBCT inputs. Mapping rules:
    /// <list type="bullet">
    /// <item><description><c>int?</c> -&gt; string via <see cref="System.Int32.ToString(IFormatProvider)"/> invariant; null becomes <see cref="string.Empty"/>.</description></item>
    /// <item><description>string -&gt; <c>int?</c> via <see cref="System.Int32.TryParse(string, System.Globalization.NumberStyles, IFormatProvider, out int)"/> invariant; empty / unparseable becomes null.</description></item>
    /// </list>
    /// </summary>
    public sealed class NullableIntToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? v = value as int?;
            // Invariant culture writes no group separators, so the text parses back through
            // ConvertBack.
            return v.HasValue ? v.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value as string;
            // Whitespace-only input clears the value to null.
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            int parsed;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign but not
            // separators, so "1,000" and out-of-range numbers become null.
            if (int.TryParse(s, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return null;
        }
    }

    /// <summary>
    /// Maps a <see cref="bool"/> visibility flag onto a <see cref="Visibility"/>
    /// value. <c>true</c> yields <see cref="Visibility.Visible"/>; <c>false</c>
    /// yields <see cref="Visibility.Collapsed"/> by default. When the optional
    /// binding parameter is the boolean literal "true", the result is inverted
    /// (so <c>false → Visible</c>, <c>true → Collapsed</c>).
    /// </summary>
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public bool CollapseWhenFalse { get; set; }

        public BooleanToVisibilityConverter()
        {
            // Defaults to Collapsed; set it to false to use Hidden, which keeps the layout space.
            CollapseWhenFalse = true;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isTrue = false;
            if (value is bool)
            {
                isTrue = (bool)value;
            }

            bool invert = false;
            if (parameter != null)
            {
                // The parameter is parsed from its string form. Anything other than "true"
                // (case-insensitive) leaves invert false.
                bool.TryParse(parameter.ToString(), out invert);
            }
            if (invert) isTrue = !isTrue;

            if (isTrue) return Visibility.Visible;
            return CollapseWhenFalse ? Visibility.Collapsed : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a Visibility maps to false without applying the inversion.
            if (!(value is Visibility)) return false;
            // Hidden and Collapsed both count as not visible.
            bool isVisible = (Visibility)value == Visibility.Visible;
            bool invert = false;
            if (parameter != null)
            {
                bool.TryParse(parameter.ToString(), out invert);
            }
            return invert ? !isVisible : isVisible;
        }
    }
}
