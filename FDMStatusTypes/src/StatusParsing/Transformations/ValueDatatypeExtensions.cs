/*
 * Maps each ValueDataType to the XML Schema built-in type used in generated schemas. Both float
 * widths share xs:float, and Time, SerialNumber, Pack, String and any other type fall through to
 * xs:string.
 */
namespace FDMStatusTypes.StatusParsing.Transformations
{
    public static class ValueDatatypeExtensions
    {
        public static string XmlType(this ValueDataType type)
        {
            switch ( type )
            {
                case ValueDataType.Date:
                    return "xs:date";
                case ValueDataType.DateTime:
                    return "xs:dateTime";
                case ValueDataType.Float3:
                    return "xs:float";
                case ValueDataType.Float6:
                    return "xs:float";
                case ValueDataType.Binary:
                    return "xs:base64Binary";
                default:
                    return "xs:string";
            }
        }
    }
}
