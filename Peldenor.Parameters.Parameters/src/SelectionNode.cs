using Telnedex.Model;

namespace Peldenor.Parameters.Parameters
{
    /// <summary>
    /// One node in a tree of selectable options, grouped by parameter category.
    /// </summary>
    public interface SelectionNode
    {

        string MappedCategory
        {
            get;
        }
        bool IsDefault { get; }
        string Value { get; }

        INameValue DisplayEntry { get; }

        Telnedex.Model.VarValue[] Vars { get; } // overrides variables. Should not be used from the client.

        /// <summary>
        /// Returns the options for a category and reports the default one through the out
        /// parameter.
        /// </summary>
        SelectionNode[] Options(ParameterCategory category, out SelectionNode defaultNode);
    }
}
