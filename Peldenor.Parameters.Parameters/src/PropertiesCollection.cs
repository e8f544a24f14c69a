/*
 * Gives read access to string properties by key, plus a factory that turns a string into a
 * predicate over name-value entries.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Parameters.Parameters
{

    public interface PropertyMatcher
    {
        Func< string, Predicate<INameValue> > matcher { get; }
    }

    public interface PropertiesCollection : PropertyMatcher
    {
        string Get(string key);
        IEnumerable<string> Keys();
    }
}
