using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Types.Parameter
{
    /// <summary>
    /// A catalogue of parameter definitions; subclasses create theirs in their constructors.
    /// </summary>
    public abstract class ParameterRegistry
    {
        readonly List<IParameterDef> _defs = new List<IParameterDef>();

        protected ParameterDef<T> Create<T>(string path, ITypesInfo<T> info, ParameterGroup group, Editability useCase,
            string groupId = "", string label = "", bool isGenderSpecific = false, bool isRequired = false)
        {
            var def = new ParameterDef<T>(path, info, group, useCase, groupId, label, isGenderSpecific, isRequired);
            _defs.Add(def);
            return def;
        }

        public IEnumerable<IParameterDef> DefsForGroup(string groupId)
        {
            return _defs.Where(def => def.GroupId == groupId);
        }
    }

    /// <summary>
    /// A typed parameter: reads and writes its value, as text, under its path in a selection.
    /// </summary>
    public class ParameterDef<T> : IParameterDef
    {
        readonly ITypesInfo<T> _info;

        public ParameterDef(string path, ITypesInfo<T> info, ParameterGroup group, Editability useCase,
            string groupId, string label, bool isGenderSpecific, bool isRequired)
        {
            Path = path;
            _info = info;
            ParameterGroup = group;
            UseCase = useCase;
            GroupId = groupId;
            Label = label;
            IsGenderSpecific = isGenderSpecific;
            IsRequired = isRequired;
        }

        public string Path { get; }
        public ITypesInfo Info => _info;
        public ParameterGroup ParameterGroup { get; }
        public Editability UseCase { get; }
        public string GroupId { get; }
        public string Label { get; }
        public bool IsRequired { get; }
        public bool IsGenderSpecific { get; }

        public void To(PropertiesSource target, T value)
        {
            target.Set(Path, _info.ToString(value));
        }

        /// <summary>
        /// Writes the items, each formatted, joined by the separator.
        /// </summary>
        public void To<TItem>(PropertiesSource target, IEnumerable<TItem> items, Func<TItem, string> format, string separator)
        {
            target.Set(Path, string.Join(separator, items.Select(format)));
        }

        /// <summary>
        /// The value under this path; default(T) when there is none.
        /// </summary>
        public T From(PropertiesSource source)
        {
            return ValueOf(source.Get(Path));
        }

        /// <summary>
        /// Text in this parameter's type as a value; default(T) for null.
        /// </summary>
        public T ValueOf(string value)
        {
            return value == null ? default(T) : (T)_info.FromString(value);
        }
    }
}
