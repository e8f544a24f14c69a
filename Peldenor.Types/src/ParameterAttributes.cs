using System;
using Peldenor.Types.Parameter;

namespace Peldenor.Types
{
    /// <summary>
    /// Marks an interface whose members are parameter values.
    /// </summary>
    public interface IParameterClass
    {
    }

    /// <summary>
    /// Marks an interface that picks one of several parameter classes by a key.
    /// </summary>
    public interface IParameterChoicesClass
    {
    }

    /// <summary>
    /// Marks the root of a parameter tree.
    /// </summary>
    public interface IParameter
    {
    }

    /// <summary>
    /// Names the parameter class an interface stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class PeldenorInterfaceAttribute : Attribute
    {
        public PeldenorInterfaceAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Tells how a parameter property is obtained.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PeldenorPropertyAttribute : Attribute
    {
        public PeldenorPropertyAttribute(ParameterCategory category)
        {
            Category = category;
        }

        public ParameterCategory Category { get; }
    }
}
