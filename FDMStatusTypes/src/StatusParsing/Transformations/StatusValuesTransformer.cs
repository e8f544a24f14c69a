/*
 * Converts raw status values into formatted strings according to a per-key ValueDataType map. It
 * also writes XML schema attributes and element content for those keys. A Builder collects
 * key-to-type registrations and required keys, and Build hands them to a new transformer.
 * Transform looks up the key's type and dispatches to one formatter, while unknown keys and types
 * without a formatter pass through unchanged. On bad input, the formatters log and then return
 * either the raw value or a fallback such as an empty string or today's date, rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml;
using NLog;

namespace FDMStatusTypes.StatusParsing.Transformations
{
    public class StatusValuesTransformer
    {
        /// <summary>
        /// Key-to-type map. Keys not in it are treated as String by XmlType and Default.
        /// </summary>
        private readonly ReadOnlyDictionary<string, ValueDataType> _registeredTransformations;
        /// <summary>
        /// Keys a caller is expected to supply. Required returns this set directly.
        /// </summary>
        private readonly ISet<string> _requiredSet;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal StatusValuesTransformer( ReadOnlyDictionary<string, ValueDataType> registeredTransformations,
                                          ISet<string> requiredSet )
        {
            _registeredTransformations = registeredTransformations;
            _requiredSet = requiredSet;
        }

        public IEnumerable<string> Required()
        {
            return _requiredSet;
        }

        public string Transform( string key, string value )
        {
            // A null value stays null whatever the key's type.
            if ( value == null )
            {
                return null;
            }
            ValueDataType dt;
            // Registered keys go through InternalTransform; every other key comes back unchanged.
            if ( _registeredTransformations.TryGetValue( key, out dt ) )
            {
                return InternalTransform( dt, value );
            }
            return value;
        }

        public IEnumerable<string> Keys => _registeredTransformations.Keys;

        public string XmlType( string key )
        {
            ValueDataType dt;
            if ( _registeredTransformations.TryGetValue( key, out dt ) )
            {
                return dt.XmlType();
            }
            // Unregistered keys report the String schema type, xs:string.
            return ValueDataType.String.XmlType();
        }

        public string Default( string key )
        {
            ValueDataType dt;
            if ( _registeredTransformations.TryGetValue( key, out dt ) )
            {
                return Default( dt );
            }
            return Default( ValueDataType.String );
        }
        /// <summary>
        /// Only the time and float types get non-empty defaults: "0" for DateTime and Time, and
        /// "0.0" for both float widths. Every other type, including Date, defaults to the empty
        /// string.
        /// </summary>
        private string Default( ValueDataType type )
        {
            switch ( type )
            {
                case ValueDataType.DateTime:
                    return "0";
                case ValueDataType.Time:
                    return "0";
                case ValueDataType.Float3:
                    return "0.0";
                case ValueDataType.Float6:
                    return "0.0";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Binary, String and any other type without a case return the value as is.
        /// </summary>
        private string InternalTransform( ValueDataType type, string value )
        {
            switch ( type )
            {
                case ValueDataType.Date:
                    return FormatDate( value );
                case ValueDataType.DateTime:
                    return FormatDateTime( value );
                case ValueDataType.Time:
                    return FormatTime( value );
                case ValueDataType.Float3:
                    return FormatFloat( value, "F3" );
                case ValueDataType.Float6:
                    return FormatFloat( value, "F6" );
                case ValueDataType.SerialNumber:
                    return FormatSerialNumber( value );
                case ValueDataType.Pack:
                    return FormatPack( value );
                default:
                    return value;
            }
        }

        /// <summary>
        /// Treats the raw value as seconds since the Unix epoch and renders local time in the
        /// sortable "s" pattern (yyyy-MM-ddTHH:mm:ss). Example: "3600.9" truncates to 3600 seconds,
        /// one hour after the epoch, shown in the machine's local zone.
        /// </summary>
        protected string FormatDateTime( string rawValue )
        {
            // The epoch has DateTimeKind.Unspecified, which ToLocalTime treats as UTC.
            var unixEpoch = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
            // An empty value renders the epoch itself in local time.
            if ( rawValue.Equals( "" ) )
            {
                return unixEpoch.ToLocalTime().ToString( "s", CultureInfo.InvariantCulture );
            }
            try
            {
                double time;
                if ( Double.TryParse( rawValue, NumberStyles.Any, CultureInfo.InvariantCulture, out time ) )
                {
                    int seconds = (int) time;
                    // AddSeconds throws for results outside the DateTime range; the catch below
                    // logs that, and the raw value is returned.
                    DateTime localTime = unixEpoch.AddSeconds( seconds ).ToLocalTime();
                    return localTime.ToString( "s", CultureInfo.InvariantCulture );
                }
                // Non-numeric text is logged and then returned unchanged below.
                Logger.Error( "Unexpected raw value DateTime format:" + rawValue );
            }
            catch ( Exception ex )
            {
                Logger.Error( ex, "Error trying to convert raw value to DateTime:"+rawValue );
            }
            return rawValue;
        }

        /// <summary>
        /// Normalizes a date to yyyy-MM-dd. It tries MMddyyyy first, then "ddd MMM d HH:mm:ss
        /// yyyy", then yyyy-MM-dd, stopping at the first format that parses. Empty input, "0" and
        /// input no format accepts all become today's local date.
        /// </summary>
        protected string FormatDate( string rawValue )
        {
            DateTime now = DateTime.Now;
            try
            {
                DateTime value;
                if ( rawValue.Equals( "" ) || rawValue.Equals( "0" ) )
                {
                    value = now;
                }
                else if ( !DateTime.TryParseExact( rawValue, "MMddyyyy", CultureInfo.InvariantCulture,
                                                   DateTimeStyles.None, out value )
                          && !DateTime.TryParseExact( rawValue, "ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture,
                                                      DateTimeStyles.AllowWhiteSpaces, out value )
                          && !DateTime.TryParseExact( rawValue, "yyyy-MM-dd", CultureInfo.InvariantCulture,
                                                      DateTimeStyles.AllowWhiteSpaces, out value ) )
                {
                    Logger.Error( "Unexpected raw value Date format:" + rawValue );
                    value = now;
                }
                return value.ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture );
            }
            catch ( Exception ex )
            {
                Logger.Error( ex , "Error trying to convert raw value to Date:" +rawValue);
            }
            return rawValue;
        }

        /// <summary>
        /// Renders seconds as hours:minutes with two-digit minutes and drops leftover seconds.
        /// Example: 3725 gives 1 hour and (3725 - 3600) / 60 = 2 minutes, so "1:02". Hours do not
        /// wrap at 24, so 90000 gives "25:00".
        /// </summary>
        protected string FormatTime( string rawValue )
        {
            // "0" maps to empty without a log entry. Other zero, negative or non-numeric values
            // log a warning and also give an empty string.
            if ( rawValue.Equals( "0" ) )
                return "";
            double time;
            if ( Double.TryParse( rawValue, NumberStyles.Any, CultureInfo.InvariantCulture, out time ) && time > 0.0 )
            {
                int hours = (int) (time / 3600D);
                int minutes_remaining = ( (int) time - ( hours * 3600 ) ) / 60;
                return string.Format( "{0}:{1:d2}", hours, minutes_remaining );
            }
            Logger.Warn( "Negative raw value for Time:" + rawValue );

            return "";
        }

        /// <summary>
        /// Turns FormatTime-style "h:mm" back into total minutes; for example, "1:02" gives 60 * 1
        /// + 2 = 62. Only the first two colon-separated parts are read. Null, empty or colon-free
        /// text gives null, and so does a part that int.Parse rejects, which is also logged.
        /// </summary>
        public static int? ParseTime( string formattedValue )
        {
            try
            {
                if ( string.IsNullOrEmpty( formattedValue ) )
                {
                    return null;
                }

                if ( formattedValue.Contains( ':' ) )
                {
                    var hhmm = formattedValue.Split( ':' );
                    var hh = int.Parse( hhmm[ 0 ], CultureInfo.InvariantCulture );
                    var mm = int.Parse( hhmm[ 1 ], CultureInfo.InvariantCulture );
                    return 60 * hh + mm;
                }
            }
            catch ( Exception ex )
            {
                Logger.Error( ex, "Error trying to Parse timevalue:" + formattedValue );
                return null;
            }
            return null;
        }

        /// <summary>
        /// For numeric text, cuts everything from the first '.' onward, so "123456.0" becomes
        /// "123456". Non-numeric text comes back unchanged, and so does text whose first character
        /// is the point, because pos must be above 0.
        /// </summary>
        protected string FormatSerialNumber( string rawValue )
        {
            double result;
            if ( Double.TryParse( rawValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result ) )
            {
                var str = rawValue;
                var pos = str.IndexOf( '.' );
                if ( pos > 0 )
                {
                    return str.Substring( 0, pos );
                }
            }
            return rawValue;
        }

        /// <summary>
        /// Formats numeric text with the given fixed-point pattern after clamping it to the int
        /// range. It then trims trailing zeros but keeps one digit after a bare point. Examples
        /// with F6: "2.5" gives "2.500000", trimmed to "2.5"; "100" gives "100.000000", then
        /// "100.", then "100.0".
        /// </summary>
        protected string FormatFloat( string rawValue, string formatString )
        {
            if ( rawValue.Equals( "" ) )
                rawValue = "0.0";
            double result;
            // Exactly "0" skips formatting and is returned as "0". An empty value was already
            // swapped for "0.0" above, which formats to "0.0". Non-numeric text is returned
            // unchanged.
            if ( !rawValue.Equals( "0" ) && Double.TryParse( rawValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result ) )
            {
                if ( result > Int32.MaxValue )
                {
                    result = Int32.MaxValue;
                }
                else if ( result < Int32.MinValue )
                {
                    result = Int32.MinValue;
                }
                var asString = result.ToString( formatString, CultureInfo.InvariantCulture );
                asString = asString.TrimEnd( '0' );
                if ( asString.EndsWith( ".", StringComparison.InvariantCulture ) )
                {
                    asString += "0";
                }
                return asString;
            }
            return rawValue;
        }

        /// <summary>
        /// Puts a space after every comma, collapses double spaces once, trims, and removes
        /// trailing commas. Example: "a,b," becomes "a, b, ", is trimmed to "a, b,", and ends as
        /// "a, b".
        /// </summary>
        protected string FormatPack( string rawValue )
        {
            if ( string.IsNullOrEmpty( rawValue ) )
            {
                return String.Empty;
            }
            var postValue = rawValue.Replace( ",", ", " ).Replace( "  ", " " ).Trim();
            return postValue.TrimEnd( ',' );
        }

        /// <summary>
        /// Writes one xs:attribute element per key, typed through XmlType, so unregistered keys get
        /// xs:string. Only these attribute elements are written; any enclosing schema elements are
        /// left to the caller.
        /// </summary>
        public void DumpSchema( IEnumerable<string> allKeys, XmlTextWriter xmlWriter )
        {
            foreach ( var key in allKeys )
            {
                var dataType = XmlType( key );
                xmlWriter.WriteStartElement( "xs:attribute" );
                xmlWriter.WriteAttributeString( "name", key );
                xmlWriter.WriteAttributeString( "type", dataType );
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one element named sElement whose attributes are the collection's entries, in
        /// order. Values are written as given, not passed through Transform.
        /// NameValueCollection.Get by index joins several values for one key with commas. A null or
        /// empty collection writes nothing at all.
        /// </summary>
        public void DumpXmlContent( string sElement, NameValueCollection allKeys, XmlTextWriter xmlWriter )
        {
            if ( allKeys == null || allKeys.Count == 0 )
                return;
            xmlWriter.WriteStartElement( sElement );
            for ( var i = 0; i < allKeys.Count; i++ )
            {
                var sValue = allKeys.Get( i );
                xmlWriter.WriteAttributeString( allKeys.GetKey( i ), sValue );
            }
            xmlWriter.WriteEndElement();
        }


        /// <summary>
        /// Fluent builder: chain Register and Require, then call Build once the table is complete.
        /// </summary>
        public class Builder
        {
            private readonly Dictionary<string, ValueDataType> _registeredTransformations =
                    new Dictionary<string, ValueDataType>();

            private readonly HashSet<string> _requiredKeys = new HashSet<string>();

            public Builder Register( ValueDataType type, string[] keys )
            {
                foreach ( var key in keys )
                {
                    // Dictionary.Add throws ArgumentException when a key is registered twice,
                    // whether in one call, across calls, or under different types.
                    _registeredTransformations.Add( key, type );
                }
                return this;
            }

            public Builder Require( string[] keys )
            {
                foreach ( var key in keys )
                {
                    // The HashSet ignores duplicate keys.
                    _requiredKeys.Add( key );
                }
                return this;
            }

            public StatusValuesTransformer Build()
            {
                // ReadOnlyDictionary wraps the Builder's own dictionary rather than a copy, and
                // the required keys are passed as the same HashSet, so both stay tied to this
                // Builder.
                return new StatusValuesTransformer( new ReadOnlyDictionary<string, ValueDataType>( _registeredTransformations ), _requiredKeys );
            }
        }
    }
}
