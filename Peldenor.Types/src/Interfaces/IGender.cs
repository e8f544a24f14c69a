/*
 * A gender parameter class with just one string property, Name.
 */
using Peldenor.Types.Parameter;
using System;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Gender")]
    public interface IGender : IParameterClass
    {
        String Name { get; }
    }
}
