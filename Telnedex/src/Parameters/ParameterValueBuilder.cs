using System;
using System.Collections.Generic;
using Telnedex.Model;
using Newtonsoft.Json;

namespace Telnedex.Parameters
{
	/// <summary>
	/// Represents any parameter value
	/// </summary>
	public class ParameterValueBuilder : ParameterGroupBuilder
	{
		/// <summary>
		/// Shared by reference through Variables, so callers fill this list in place; it is never
		/// replaced.
		/// </summary>
		private readonly List<InsightVarValue> _variables = new List<InsightVarValue>();

		/// <summary>
		/// Constructor from parameter value name
		/// </summary>
		/// <param name="value">value name</param>
		/// <param name="isDefault">default value"</param>
		public ParameterValueBuilder( ValueName value, bool isDefault )
		{
			Value = value;
			Default = isDefault;
		}

		/// <summary>
		/// Constructor from string value and parameter name
		/// </summary>
		/// <param name="value"></param>
		/// <param name="isDefault"></param>
		/// <param name="name"></param>
		public ParameterValueBuilder( string value, bool isDefault, string name )
		{
			Value     = new ValueName( value, name );
			Default   = isDefault;
		}

		/// <summary>
		/// value name
		/// </summary>
		public ValueName Value { get; set; }

		/// <summary>
		/// string representation
		/// </summary>
		[JsonIgnore]
		public string StringValue => Value?.value;

		/// <summary>
		/// name 
		/// </summary>
		[JsonIgnore]
		public string DisplayName => Value?.DisplayName;

		/// <summary>
		/// name 
		/// </summary>
		[JsonIgnore]
		public string Name => Value?.name;

		/// <summary>
		/// is default
		/// </summary>
		public bool Default { get; set; }

		/// <summary>
		/// Check whether value name matches the given value name
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public bool Matches(ValueName valueName) => (valueName != null && ValueName.ValueNameComparer.Equals( this.Value, valueName ) );

		/// <summary>
		/// Empty or null input never matches; a null Value here would throw rather than return
		/// false.
		/// </summary>
		public bool Matches(string str)
		{
			return ( !string.IsNullOrEmpty( str ) && this.Value.Matches( str ) );
		}

		/// <summary>
		/// insight variables that trigger this parameter
		/// </summary>
		public List<InsightVarValue> Variables => _variables;
	}

	/// <summary>
	/// A group owns one branch per category, and each value node is itself a group, so the tree
	/// nests to any depth.
	/// </summary>
	public class ParameterGroupBuilder
	{
		/// <summary>
		/// Branches of general Parameters/Extrusion parameters
		/// </summary>
		public Dictionary<ParameterCategory, ParameterTreeBranchBuilder> Children { get; set; }

		public ParameterGroupBuilder()
		{
			Children = new Dictionary<ParameterCategory, ParameterTreeBranchBuilder>();
		}

		/// <summary>
		/// Add a parameter category and value to the group
		/// </summary>
		/// <param name="category"></param>
		/// <param name="node"></param>
		public void Add( ParameterCategory category, ParameterValueBuilder node )
		{
			// Branches are created lazily, so a category appears in Children only once something
			// has been added to it.
			ParameterTreeBranchBuilder branch = null;
			if ( !Children.TryGetValue( category, out branch ) )
			{
				branch = new ParameterTreeBranchBuilder( category );
				Children[ category ] = branch;
			}
			// Add never checks for duplicates; repeated calls with the same value give repeated
			// entries.
			branch.Add( node );
		}

		/// <summary>
		/// Add a parameter category and value to the group if it doesn't already exist.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="node"></param>
		/// <returns>true if added, false otherwise</returns>
		public bool AddIfNeeded( ParameterCategory category, ParameterValueBuilder node )
		{
			ParameterTreeBranchBuilder branch = null;
			if ( !Children.TryGetValue( category, out branch ) )
			{
				branch = new ParameterTreeBranchBuilder( category );
				Children[ category ] = branch;
			}
			// A duplicate is judged by ValueName equality, not by reference, so a new node with an
			// equal value is merged into the existing one.
			var match = branch.Entries.Find( existing => existing.Matches( node.Value ) );
			if ( match == null )
			{
				branch.Add( node );
				return true;
			}

			// Default flags are OR-ed, so once any merged node is default the entry stays default.
			// The dropped node's children and variables are not merged.
			match.Default = match.Default || node.Default;

			return false;
		}

		#region parameter tree node builder
        /// <summary>
        /// Collects the value nodes of one category in insertion order until Resolve turns them
        /// into a model branch.
        /// </summary>
        public class ParameterTreeBranchBuilder
        {
            readonly List<ParameterValueBuilder> _entries = new List<ParameterValueBuilder>();
            readonly ParameterCategory _category;

            public ParameterTreeBranchBuilder( ParameterCategory category ) => _category = category;

            /// <summary>
            /// Recursive: each entry's own child branches are resolved and attached below the tree
            /// node made for it, preserving insertion order.
            /// </summary>
            internal ParameterTreeBranch Resolve()
            {
                ParameterTreeBranch branch = new ParameterTreeBranch( _category );
                foreach ( var entry in _entries )
                {
                    var child = branch.Add( entry.Value, entry.Default, entry.Variables );
                    foreach ( var treeEntry in entry.Children )
                    {
                        ParameterTreeBranch childBranch = treeEntry.Value.Resolve();
                        child.children.Add( childBranch );
                    }
                }

                return branch;
            }

            public void Add( ParameterValueBuilder node )
            {
                _entries.Add( node );
            }

            public List<ParameterValueBuilder> Entries => _entries;
        }

		#endregion
	}
}
