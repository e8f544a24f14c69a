/*
 * Collects string values keyed by each parameter definition's path and exposes the underlying
 * dictionary itself.
 */
using System.Collections.Generic;
using Peldenor.Types.Parameter;

namespace Peldenor.Shared.Mapping
{
    internal class ValuesContainer : IContainer
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        public void SetValue(IParameterDef def, string val)
        {
            // Setting a path that already exists replaces its earlier value.
            _values[def.Path] = val;
        }

        public Dictionary<string, string> Values => _values;
    }
}
