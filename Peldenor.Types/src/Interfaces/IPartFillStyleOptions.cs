/*
 * Fill styles keyed by PartFillStyleType, with one property for each of its eight members, a
 * default and the available choices.
 */
using Peldenor.Types.Parameter;
using System.Collections.Generic;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("PartFillStyleOptions")]
    public interface IPartFillStyleOptions : IParameterOptionsClass<PartFillStyleType, IPartFillStyle>
    {
        /// <summary>
        /// Default is an enum value, not a style; pass it to the indexer to get the IPartFillStyle.
        /// </summary>
        PartFillStyleType Default { get; }

        List<PartFillStyleType> AvailableOptions { get; }

        IPartFillStyle Solid { get; }
        IPartFillStyle Sparse { get; }
        IPartFillStyle Semisparse { get; }
        IPartFillStyle Doublesparse { get; }
        IPartFillStyle Hexagram { get; }
        IPartFillStyle Permtriangular { get; }
        IPartFillStyle Flex { get; }
        IPartFillStyle Highdensity { get; }
    }
}
