/*
 * One contour setting: road width, contour count and offset direction.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Contour")]
    public interface IContour : IParameterClass
    {
        IRoadWidthType Width { get; }

        int Count { get; }

        ToolpathOffsetDirection OffsetDirection { get; }
    }
}
