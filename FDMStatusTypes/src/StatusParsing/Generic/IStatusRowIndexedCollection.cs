using System.Linq;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// An indexed collection of status rows.
    /// </summary>
    public interface IStatusRowIndexedCollection
    {
        /// <summary>
        /// Get an indexed row from the collection.
        /// </summary>
        IStatusRow GetRow(int index);

        /// <summary>
        /// The number of rows contained in the collection.
        /// </summary>
        int Count { get; }
    }
}
