/*
 * Defines a named unit with scale, offset and default flag, plus a collection keyed by unit name
 * that builds and stores them.
 */
using System;
using System.Collections.Generic;

namespace Telnedex.Units
{
    [Serializable]
    public class Unit
    {
        public string Name { get; private set; }
        public double Scale { get; private set; }
        public double Offset { get; private set; }

        public bool IsDefault { get; private set; }

        public Unit(string name, double scale, double offset, bool isDefault)
        {
            Name = name;
            Scale = scale;
            Offset = offset;
            IsDefault = isDefault;
        }
    }

    [Serializable]
    public class UnitCollection : Dictionary<string, Unit>
    {
        public void Add(string name, double scale, double offset, bool isDefault)
        {
            var newUnit = new Unit(name, scale, offset, isDefault);
            // Keyed by the same name the unit carries; Dictionary.Add throws ArgumentException if
            // that name is already present.
            Add(name, newUnit);
        }
    }
}
