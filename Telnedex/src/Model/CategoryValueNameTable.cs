using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Telnedex.Model
{
	/// <summary>
	/// One category's values; an entry's id is its position in entries, so entries must only be
	/// appended.
	/// </summary>
	[ProtoContract]
	public class CategoryValueNameTable : IExtensible
	{
		private IExtension __pbn__extensionData;

		[ProtoMember( 2 )]
		public List<ValueName> entries { get;  } = new List<ValueName>();

		public CategoryValueNameTable( ParameterCategory category )
		{
			this.category = category;
		}

		public CategoryValueNameTable()
		{
		}

		public ValueName AddOrGet( string value, string name = null )
		{
			// create ValueName from value string and description (optional, defaults to value string)
			var valueName = new ValueName( value, name );

			// Matching uses the same comparer as TryGetNameValue, so a repeated add returns the
			// first stored instance.
			var existingEntry = entries.Find( entry => ValueName.ValueNameComparer.Equals( entry, valueName ) );
			if ( existingEntry != null )
			{
				// entry exists, return existing
				return existingEntry;
			}

			// add the new entry and set it's id according to index in table
			entries.Add( valueName );
			// After the add, IndexOf gives the last index, which is Count - 1.
			valueName.id = entries.IndexOf( valueName );
			return valueName;
		}

		/// <summary>
		/// Try to find a value name match by looking at value and name
		/// </summary>
		/// <param name="value"></param>
		/// <param name="name"></param>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public bool TryGetNameValue( string value, string name, out ValueName valueName )
		{
			var match = new ValueName( value, name );
			valueName = entries.Find( entry => ValueName.ValueNameComparer.Equals( entry, match ) );
			return valueName != null;
		}

		public ValueName GetById( int index )
		{
			// Out-of-range ids give null instead of throwing.
			if ( index < 0 || index >= entries.Count )
			{
				return null;
			}
			return entries[ index ];
		}

		[ProtoMember( 1, IsRequired = true )]
		public ParameterCategory category { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public IEnumerable<string> Values => entries.Select( entry => entry.value );

		public ValueName FindValue( string str )
		{
			// Matching is up to ValueName.Matches, not the comparer used by AddOrGet, so results
			// may differ.
			return entries.Find( entry => entry.Matches( str ) );
		}

		public bool Contains( string str )
		{
			return FindValue( str ) != null;
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}
}
