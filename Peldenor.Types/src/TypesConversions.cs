using System;
using System.Globalization;

namespace Peldenor.Types
{
    /// <summary>
    /// A value type of a parameter definition, typed so that a definition created from it holds T.
    /// </summary>
    public interface ITypesInfo<T> : ITypesInfo
    {
    }

    /// <summary>
    /// The value types of parameter definitions. Values are written with the invariant culture;
    /// booleans as "true"/"false".
    /// </summary>
    public static class TypesConversions
    {
        public static readonly ITypesInfo<int> Int = new Conversion<int>(Types.Int,
            s => int.Parse(s, CultureInfo.InvariantCulture), v => v.ToString(CultureInfo.InvariantCulture));
        public static readonly ITypesInfo<double> Real = Number(Types.Real);
        public static readonly ITypesInfo<double> Length = Number(Types.Length);
        public static readonly ITypesInfo<double> Area = Number(Types.Area);
        public static readonly ITypesInfo<double> Angle = Number(Types.Angle);
        public static readonly ITypesInfo<bool> Boolean = new Conversion<bool>(Types.Boolean,
            bool.Parse, v => v ? "true" : "false");
        public static readonly ITypesInfo<string> String = Text(Types.String);
        public static readonly ITypesInfo<string> Mode = Text(Types.Mode);
        public static readonly ITypesInfo<string> Array = Text(Types.Array);
        public static readonly ITypesInfo<string> Point2 = Text(Types.Point2);
        public static readonly ITypesInfo<string> Point3 = Text(Types.Point3);

        static ITypesInfo<double> Number(Types type) => new Conversion<double>(type,
            s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), v => v.ToString("R", CultureInfo.InvariantCulture));

        static ITypesInfo<string> Text(Types type) => new Conversion<string>(type, s => s, v => v);

        /// <summary>
        /// An array value as the engine reads it: the elements, each a space-separated point,
        /// joined by spaces.
        /// </summary>
        public static class ArrayValuesConverter
        {
            public static string Serialize(string[] values)
            {
                return values == null ? null : string.Join(" ", values);
            }
        }

        private sealed class Conversion<T> : ITypesInfo<T>
        {
            readonly Func<string, T> _parse;
            readonly Func<T, string> _format;

            public Conversion(Types type, Func<string, T> parse, Func<T, string> format)
            {
                DefType = type;
                _parse = parse;
                _format = format;
            }

            public string Name => DefType.ToString();

            public Types DefType { get; }

            public bool IsValid(object value) => value is T;

            public object FromString(string value) => _parse(value);

            public string ToString(object value) => _format((T)value);
        }
    }
}
