/*
 * Looks up units across a set of dimensions keyed by DimensionTypes, searching each dimension's
 * unit collection by unit name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telnedex.Units
{
    public class DimensionCollection : Dictionary<DimensionTypes, Dimension>
    {
        public Unit UnitByName(string unitName, out Dimension dim)
        {
            // FirstOrDefault over key-value pairs yields a default pair when nothing matches,
            // whose Value is null, so the null check below catches unknown names.
            dim = this.FirstOrDefault(d => d.Value.Contains(unitName)).Value;
            if(dim == null)
            {
                throw new System.ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unknown unit type: [{0}].", unitName));
            }
            return dim.Units[unitName];
        }
        public Unit UnitByName(string unitName)
        {
            Dimension dim;
            return UnitByName(unitName, out dim);
        }
        public Dimension DimensionOfUnit(Unit unit)
        {
            // Matches by unit name only; First throws InvalidOperationException when no dimension
            // holds that name.
            return this.Where(d => d.Value.Units.ContainsKey(unit.Name)).First().Value;
        }
    }
}
