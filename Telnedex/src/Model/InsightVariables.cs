/*
 * Protocol-buffer contracts for printer variables: a definitions set holding lists of definitions
 * and global values. Definitions and values each have a Check that throws ArgumentException when
 * their key data is missing, and values can be compared field by field with AreDuplicates. Each
 * class keeps unrecognized fields in an extension object so they survive a round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Telnedex.Model
{
	/// <summary>
	/// A printer type's variable definitions and their global values; a value's id is the index of
	/// its definition.
	/// </summary>
	[ProtoContract]
	public class InsightVariablesDefs : IExtensible
	{
		/// <summary>
		/// Holds fields not declared here; protobuf-net reaches it through GetExtensionObject.
		/// </summary>
		private IExtension __pbn__extensionData;

		[ProtoMember( 1 )]
		public List<InsightVariableDef> variable { get; } = new List<InsightVariableDef>();

		[ProtoMember( 2 )]
		public List<InsightVarValue> defaults { get; } = new List<InsightVarValue>();

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	[ProtoContract]
	public class InsightVariableDef : IExtensible
	{
		private IExtension __pbn__extensionData;

		[ProtoMember( 1, IsRequired = true )]
		public string id { get; set; }

		[ProtoMember( 2, IsRequired = true )]
		public InsightVariable type { get; set; }

		[ProtoMember( 3 )]
		public string name { get; set; }

		[ProtoMember( 4 )]
		public string defaultValue { get; set; }

		[ProtoMember( 5 )]
		public bool allowArbitrary { get; set; }

		[ProtoMember( 6 )]
		public string groupId { get; set; }

		/// <summary>
		/// Only the id is checked; an empty string fails the same as null.
		/// </summary>
		public void Check()
		{
			if ( string.IsNullOrEmpty( id ) )
			{
				throw new ArgumentException( "Variable definition without id" );
			}
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	/// <summary>
	/// A variable's value in one scope; min and max are set for numeric variables only.
	/// </summary>
	[ProtoContract]
	public class InsightVarValue : VarValue, IExtensible
	{
		private IExtension __pbn__extensionData;

		[ProtoMember( 1, IsRequired = true )]
		public int id { get; set; }

		[ProtoMember( 2 )]
		public string min { get; set; }

		[ProtoMember( 3 )]
		public string max { get; set; }

		[ProtoMember( 4 )]
		public string value { get; set; }

		[ProtoMember( 5 )]
		public string[] values { get; set; }

		/// <summary>
		/// Either value or values is enough; only both null throws, naming the id.
		/// </summary>
		public void Check()
		{
			if ( value == null && values == null )
			{
				throw new ArgumentException( "Variable value undefined:" + id );
			}
		}

		/// <summary>
		/// A null values array and an empty one count as equal; the other fields use string
		/// equality. A null argument throws.
		/// </summary>
		public static bool AreDuplicates( InsightVarValue a, InsightVarValue b )
		{
			return a.id == b.id && a.value == b.value && a.min == b.min && a.max == b.max &&
			       ( a.values ?? new string[0] ).SequenceEqual( b.values ?? new string[0] );
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}
}
