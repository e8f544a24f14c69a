/*
 * Contract for items exposing child items, forming a tree structure.
 */
using System.Collections.Generic;

namespace Common.Shared
{
    public interface IFlatItem
    {
        IEnumerable<IFlatItem> Children { get; }
    }
}
