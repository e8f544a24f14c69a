/*
 * Adds no parameters; it sits between SupportDefinitions and CmbDefinitions and exposes a shared
 * Toolpath instance.
 */
using Peldenor.Types;
using Peldenor.Types.Parameter;

namespace Peldenor.Shared.Mapping
{
    public class ToolpathDefinitions : SupportDefinitions
    {
        public static readonly ToolpathDefinitions Toolpath = new ToolpathDefinitions();

        protected ToolpathDefinitions()
        {}
    }
}
