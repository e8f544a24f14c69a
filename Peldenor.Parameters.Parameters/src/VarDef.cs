/*
 * Wraps a variable definition together with its position in the definitions list, exposes its
 * fields and type tests, and converts string values to typed ones according to the definition's
 * type.
 */
using Telnedex.Model;
using System;
using System.Globalization;

namespace Peldenor.Parameters.Parameters
{
    public class VarDef
    {


        private readonly InsightVariableDef _def;
        private readonly int _index;

        public VarDef(InsightVariableDef def, int index)
        {
            _def = def;
            _index = index;
        }

        public string id => _def.id;

        public bool isNumber => _def.type.IsNumeric();
        public bool isInteger => _def.type == InsightVariable.Int;
        public bool isBoolean => _def.type == InsightVariable.Boolean;
        public bool isString => _def.type == InsightVariable.String;
        public bool isMode => _def.type == InsightVariable.Mode;

        public InsightVariable type => _def.type;

        public string name => _def.name;

        public string defaultValue => _def.defaultValue;

        public bool allowArbitrary => _def.allowArbitrary;

        public string groupId => _def.groupId;

        /// <summary>
        /// VariablesDefs uses this position to index the defaults array, and it checks that the
        /// stored value's id equals it.
        /// </summary>
        public int index => _index;

        /// <summary>
        /// Int parses to an int and the four floating types parse to a rounded double, both with
        /// invariant culture, so a dot is the decimal separator whatever the machine locale; every
        /// other type returns the input string unchanged, and malformed numbers throw.
        /// </summary>
        public object convert(string value)
        {
            switch (_def.type)
            {
                case InsightVariable.Int:
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case InsightVariable.Length:
                case InsightVariable.Angle:
                case InsightVariable.Area:
                case InsightVariable.Real:
                    // Floating values are rounded to 4 decimal places, e.g.
                    // 0.123456 becomes 0.1235.
                    return Math.Round(double.Parse(value, CultureInfo.InvariantCulture), 4);
                default:
                    return value;
            }
        }
    }
}
