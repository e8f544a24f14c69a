using System.Collections.Generic;
using System.Linq;
using Telnedex.Model;

namespace Telnedex.Parameters
{
	/// <summary>
	/// Root of the parameter tree; it also keeps a per-category table of ValueNames so equal values
	/// share one object and id.
	/// </summary>
	public class PrinterTypeParametersBuilder : ParameterGroupBuilder
	{
		/// <summary>
		/// Per category, maps a raw value to the name shown externally; a category missing from the
		/// map keeps the caller's name.
		/// </summary>
		readonly Dictionary<ParameterCategory, Dictionary<string,string>> _keyMapping;

		public PrinterTypeParametersBuilder( Dictionary<ParameterCategory, Dictionary<string, string>> keyMapping )
		{
			_keyMapping = keyMapping;
			Dictionary  = new Dictionary<ParameterCategory, CategoryValueNameTable>();
		}

		/// <summary>
		/// Create new root branch for parameter tree
		/// </summary>
		/// <param name="category"></param>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <param name="isDefault"></param>
		/// <returns></returns>
		public ParameterValueBuilder AddRoot( ParameterCategory category, string value, string name, bool isDefault )
		{
			// The ValueName comes from the shared table, so roots and nested nodes with equal
			// values reference the same object.
			var valueName = AddDescription( category, value, name );
			ParameterValueBuilder node = new ParameterValueBuilder( valueName, isDefault );
			Add( category, node );
			return node;
		}

		/// <summary>
		/// Add a parameter value under specified parent
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="category"></param>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <param name="isDefault"></param>
		/// <returns></returns>
		public ParameterValueBuilder Add( ParameterValueBuilder parent, ParameterCategory category, string value, string name, bool isDefault )
		{
			var valueName = AddDescription( category, value, name );
			ParameterValueBuilder node = new ParameterValueBuilder( valueName, isDefault );
			parent.Add( category, node );
			return node;
		}

		/// <summary>
		/// Add a parameter value under specified parent
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="category"></param>
		/// <param name="value"></param>
		/// <param name="isDefault"></param>
		/// <returns></returns>
		public ParameterValueBuilder Add( ParameterValueBuilder parent, ParameterCategory category, string value, bool isDefault )
		{
			// Without an explicit name the value string doubles as the name, unless the key
			// mapping supplies one.
			var valueName = AddDescription( category, value, value );
			ParameterValueBuilder node = new ParameterValueBuilder( valueName, isDefault );
			parent.Add( category, node );
			return node;
		}

		private string _toExternalName( ParameterCategory category, string value, string name )
		{
			if ( !_keyMapping.ContainsKey( category ) )
			{
				return name;
			}

			var map = _keyMapping[ category ];
			// A null inner map is tolerated and treated as having no mapping.
			if ( map != null && map.ContainsKey( value ) )
			{
				return map[ value ];
			}

			return name;
		}

		/// <summary>
		/// Create ValueName for given category/value/name triple
		/// </summary>
		/// <param name="category"></param>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		protected ValueName AddDescription( ParameterCategory category, string value, string name )
		{
			if ( !Dictionary.ContainsKey( category ) )
			{
				Dictionary[ category ] = new CategoryValueNameTable( category );
			}

			// AddOrGet returns an existing equal entry, so the mapped name only takes effect when
			// the entry is first created.
			return Dictionary[ category ].AddOrGet( value, _toExternalName( category, value, name ) );
		}

		/// <summary>
		/// category to table of values
		/// </summary>
		public Dictionary<ParameterCategory, CategoryValueNameTable> Dictionary { get; set; }
		
		/// <summary>
		/// Create a Parameters Group from the Parameters Builder
		/// </summary>
		/// <returns></returns>
		public Model.Parameters Build()
		{
			// Tables and branches come out in dictionary enumeration order, which is not
			// guaranteed to match insertion order.
			return new Model.Parameters( Dictionary.Values, Children.Values.Select( builder => builder.Resolve() ) );
		}
	}
}
