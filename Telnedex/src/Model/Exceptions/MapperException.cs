/*
 * Reports a failed mapping between two types, naming both in an invariant-culture message.
 */
using System;
using System.Globalization;

namespace Telnedex.Model.Exceptions
{
    public class MapperException : Exception
    {
        public MapperException(Type fromType, Type toType)
            : base(string.Format(CultureInfo.InvariantCulture, "Failure to map from type [{0}] to type [{1}]", fromType,
                toType))
        {
        }
    }
}
