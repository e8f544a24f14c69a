namespace Telnedex.Parameters {
    /// <summary>
    /// Get information about variables of all kinds in a way that doesn't depend on the library version number
    /// </summary>
    public interface VarFactory {
        /// <summary>
        /// Every value comes back as a string keyed by variable name, and VarType says how to parse
        /// it.
        /// </summary>
        bool VarAllowArbitrary(string varName);
        string VarDefault(string varName);
        string VarValue(string varName);
        string VarMin(string varName);
        string VarMax(string varName);
        /// <summary>
        /// Lists the allowed values for a variable that takes one of a set.
        /// </summary>
        string[] VarLister(string varName);
        string VarLabel(string varName);
        string VarType(string varName);
    } /* VarFactory */

} /* namespace Telnedex.Parameters */
