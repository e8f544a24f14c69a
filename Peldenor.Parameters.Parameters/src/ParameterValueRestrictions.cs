/*
 * Reserved option names. NumericCategoryNode reads bounds and sentinels from options named min,
 * max, default and disabledValue, and the nodes that code creates carry the other two names.
 */
namespace Peldenor.Parameters.Parameters
{
    public static class ParameterValueRestrictions 
    {
        public static readonly string DEFAULT = "default";
        public static readonly string MAX = "max";
        public static readonly string MIN = "min";
        public static readonly string DISABLED_VALUE = "disabledValue";
        public static readonly string UNDEFINED_VALUE = "undefinedValue";
        public static readonly string SELECTED = "selected";
    }
}
