/*
 * Holds variable definitions by id next to an array of their default values, where the definition
 * at position i pairs with the value at position i, whose id must also be i. Create builds both
 * and checks this pairing, and ValueOf checks it again on each lookup. Apply replaces slots by id,
 * and clone copies the value array while sharing the definitions.
 */
using MoreLinq;
using Peldenor.Types.Parameter;
using Telnedex.Model;
using System;
using System.Collections.Generic;

namespace Peldenor.Parameters.Parameters
{
    internal interface IVariablesDefs
    {
        IEnumerable<string> VarKeys { get; }
        Dictionary<string, VarDef> Definitions { get; }
        VarDef DefinitionForId(string defId);
        VarValue ValueOf(VarDef def);
        VarValue valueForId(string defId);
    }

    public class VariablesDefs : IVariablesDefs
    {
        private readonly Dictionary<string, VarDef> _definitions;
        private readonly VarValue[] _values;

        public static VariablesDefs Create(Telnedex.Model.InsightVariablesDefs varDefs)
        {
            var defs = (varDefs?.variable).ToArrayNotNull();
            var vals = (varDefs?.defaults).ToArrayNotNull();

            var definitions = new Dictionary<string, VarDef>();
            // Each default's id must equal its position, for example defaults[2].id must be 2, or
            // creation throws.
            vals.ForEach((varVal, index) => {
                if (varVal.id != index)
                {
                    throw new Exception("Corrupted variables values:" + index);
                }
            });
            // A definition with a repeated id overwrites the earlier one, which leaves fewer
            // entries than values and makes the constructor throw.
            defs.ForEach((varDef, index) => {
                definitions[varDef.id] = new VarDef(varDef, index);
            });
            return new VariablesDefs(definitions, vals);
        }

        private VariablesDefs(Dictionary<string, VarDef> definitions, VarValue[] values)
        {
            if (definitions.Count != values.Length)
            {
                throw new Exception("Invalid variables definitions!");
            }
            _definitions = definitions;
            _values = values;
        }

        public IEnumerable<String> VarKeys => _definitions.Keys;

        public Dictionary<string, VarDef> Definitions => _definitions;


        public VarDef DefinitionForId(string defId)
        {
            return _definitions.GetValue(defId);
        }

        public VarValue valueForId(string defId)
        {
            var def = _definitions.GetValue(defId);
            if (def != null)
            {
                return ValueOf(def);
            }
            return null;
        }

        public VarValue ValueOf(VarDef def)
        {
            // A null definition, or an index outside the values array, gives null instead of
            // throwing.
            if (def == null || def.index < 0 || def.index >= _values.Length)
            {
                return null;
            }
            var val = _values[def.index];
            if (val.id != def.index)
            {
                throw new Exception("Invalid variable definition!");
            }
            return val;
        }

        /// <summary>
        /// Each value goes into the slot numbered by its own id, so an id outside the array throws
        /// and a later duplicate id wins.
        /// </summary>
        public void apply(VarValue[] values)
        {
            values = values.ToArrayNotNull();
            values.ForEach(val => {
                _values[val.id] = val;
            });
        }

        /// <summary>
        /// A fresh array means that apply on the clone leaves this instance's slots unchanged.
        /// </summary>
        public VariablesDefs clone()
        {
            var values = new VarValue[_values.Length];
            _values.CopyTo(values, 0);
            return new VariablesDefs(_definitions, values);
        }
    }
}
