using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Telnedex.Model
{
	/// <summary>
	/// A printer type's parameter catalogue: one value table per category and the tree of
	/// categories whose nodes point into those tables by id.
	/// </summary>
	[ProtoContract]
	public class Parameters : IExtensible
	{
		private IExtension __pbn__extensionData;

		public Parameters()
		{
		}

		public Parameters( IEnumerable<CategoryValueNameTable> tables, IEnumerable<ParameterTreeBranch> branches )
		{
			this.tables.AddRange( tables );
			hierarchy.AddRange( branches );
		}

		[ProtoMember( 1 )]
		public List<CategoryValueNameTable> tables { get; } = new List<CategoryValueNameTable>();

		[ProtoMember( 2 )]
		public List<ParameterTreeBranch> hierarchy { get; } = new List<ParameterTreeBranch>();

		public List<ParameterCategory> Keys() => tables.Select( table => table.category ).ToList();

		/// <summary>
		/// Every branch, at any depth, names a default that is one of its nodes, and every node id
		/// is an entry of its category's table.
		/// </summary>
		public bool HasValidSelections()
		{
			return hierarchy.All( ValidBranch );
		}

		bool ValidBranch( ParameterTreeBranch branch )
		{
			var table = tables.Find( t => t.category == branch.category );
			return table != null && branch.nodes.Any( node => node.id == branch.defaultId ) &&
			       branch.nodes.All( node => table.GetById( node.id ) != null && node.children.All( ValidBranch ) );
		}

		/// <summary>
		/// Follows the default node of each branch down the tree and selects its value.
		/// </summary>
		public ParameterSelection Defaults()
		{
			var selection = new ParameterSelection();
			SelectDefaults( hierarchy, selection );
			return selection;
		}

		void SelectDefaults( List<ParameterTreeBranch> branches, ParameterSelection selection )
		{
			foreach ( var branch in branches )
			{
				var node = branch.nodes.Find( n => n.id == branch.defaultId );
				var value = tables.Find( t => t.category == branch.category )?.GetById( branch.defaultId );
				if ( node == null || value == null )
				{
					continue;
				}
				selection.Select( branch.category, value.value );
				SelectDefaults( node.children, selection );
			}
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	/// <summary>
	/// The values one category offers at one place of the tree.
	/// </summary>
	[ProtoContract]
	public class ParameterTreeBranch : IExtensible
	{
		private IExtension __pbn__extensionData;

		public ParameterTreeBranch()
		{
		}

		public ParameterTreeBranch( ParameterCategory category )
		{
			this.category = category;
		}

		[ProtoMember( 1, IsRequired = true )]
		public ParameterCategory category { get; set; }

		/// <summary>
		/// The table id of the default node.
		/// </summary>
		[ProtoMember( 2 )]
		public int defaultId { get; set; }

		[ProtoMember( 3 )]
		public List<ParameterTreeReference> nodes { get; } = new List<ParameterTreeReference>();

		public ParameterTreeReference Add( ValueName value, bool isDefault, IEnumerable<InsightVarValue> vars )
		{
			var node = new ParameterTreeReference { id = value.id };
			node.vars.AddRange( vars );
			nodes.Add( node );
			if ( isDefault )
			{
				defaultId = value.id;
			}
			return node;
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	/// <summary>
	/// One value of a branch, by its id in the category's table, with the variables it sets and
	/// the categories that apply only when it is chosen.
	/// </summary>
	[ProtoContract]
	public class ParameterTreeReference : IExtensible
	{
		private IExtension __pbn__extensionData;

		[ProtoMember( 1, IsRequired = true )]
		public int id { get; set; }

		[ProtoMember( 2 )]
		public List<ParameterTreeBranch> children { get; } = new List<ParameterTreeBranch>();

		[ProtoMember( 3 )]
		public List<InsightVarValue> vars { get; } = new List<InsightVarValue>();

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	/// <summary>
	/// A value of a category and the name shown for it; id is its position in the table.
	/// </summary>
	[ProtoContract]
	public class ValueName : IExtensible
	{
		private IExtension __pbn__extensionData;

		public static readonly IEqualityComparer<ValueName> ValueNameComparer = new ValueAndNameComparer();

		public ValueName()
		{
		}

		public ValueName( string value, string name )
		{
			this.value = value;
			this.name = name;
		}

		[ProtoMember( 1 )]
		public int id { get; set; }

		[ProtoMember( 2 )]
		public string value { get; set; }

		[ProtoMember( 3 )]
		public string name { get; set; }

		public string DisplayName => string.IsNullOrEmpty( name ) ? value : name;

		/// <summary>
		/// Compares the value only, ignoring case.
		/// </summary>
		public bool Matches( string str )
		{
			return string.Equals( value, str, StringComparison.InvariantCultureIgnoreCase );
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		/// <summary>
		/// Equal when both value and display name are equal.
		/// </summary>
		private sealed class ValueAndNameComparer : IEqualityComparer<ValueName>
		{
			public bool Equals( ValueName a, ValueName b )
			{
				if ( ReferenceEquals( a, b ) )
					return true;
				if ( a == null || b == null )
					return false;
				return a.value == b.value && a.DisplayName == b.DisplayName;
			}

			public int GetHashCode( ValueName obj )
			{
				return obj == null ? 0 : ( obj.value ?? "" ).GetHashCode() * 397 ^ ( obj.DisplayName ?? "" ).GetHashCode();
			}
		}
	}
}
