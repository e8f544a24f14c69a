/*
 * Builds the table of insight variable definitions and their global default values, taking each
 * variable's type, label, default, bounds and value from a VarFactory. The constructor registers
 * every name in variablesToExtract right away and numbers them by position. UpdateScope then
 * queries the factory again for each variable and appends to the caller's list only the values
 * that differ from the global default, tagged with the global id. Build returns the accumulated
 * instance itself.
 */
using System;
using System.Collections.Generic;
using Telnedex.Model;

namespace Telnedex.Parameters
{
	public class VarBuilderException : Exception
	{
		public VarBuilderException( string message ) : base( message ) { }
	}

	/// <summary>
	/// Build table of variable definitions and variables for insight params json
	/// </summary>
	public class VariableDefsBuilder
	{
		private readonly InsightVariablesDefs  _defs           = new InsightVariablesDefs();
		private readonly Dictionary<string, Tuple<InsightVariableDef, int>> _globalDefs = new Dictionary<string, Tuple<InsightVariableDef, int>>();
		private readonly Dictionary<string,InsightVarValue>  _globalValues      = new Dictionary<string, InsightVarValue>();
		private readonly string[]              _variablesToExtract;
		private readonly VarFactory            _factory;

		public VariableDefsBuilder( string[] variablesToExtract, VarFactory factory )
		{
			_variablesToExtract = variablesToExtract;
			_factory            = factory;
			AddGlobals();
		}

		private InsightVariable? VarType( string varName )
		{
			// Parses the factory's type string into the enum, ignoring case. An unrecognized
			// string yields null, which VarDef turns into a VarBuilderException.
			if ( Enum.TryParse( _factory.VarType( varName ), true, out InsightVariable type ) )
			{
				return type;
			}

			return null;
		}

		private InsightVariableDef VarDef( string varName )
		{
			var type = VarType( varName );
			if ( !type.HasValue )
			{
				throw new VarBuilderException( "Unable to determine vatiable type:" + varName );
			}

			var def = new InsightVariableDef
			{
				id               = varName,
				type             = type.Value,
				name             = _factory.VarLabel( varName ),
				defaultValue     = _factory.VarDefault( varName ),
				allowArbitrary   = _factory.VarAllowArbitrary( varName )
			};  
			return def;
		}

		/// <summary>
		/// Numeric types also take min and max from the factory, while other types carry only the
		/// value.
		/// </summary>
		private InsightVarValue VarVal(InsightVariable type, string varName )
		{
			InsightVarValue val;
			if ( !type.IsNumeric() )
			{
				// e.g. string
				val       = new InsightVarValue
				{
					value  = _factory.VarValue( varName )
				};
			}
			else
			{
				// e.g. number
				val      = new InsightVarValue
				{
					value = _factory.VarValue( varName ),
					min   = _factory.VarMin( varName ),
					max   = _factory.VarMax( varName )
				};
			}

			return val;
		}

		private void AddVariable( InsightVariableDef def, InsightVarValue val )
		{
			def.Check();
			val.Check();

			// The id is the definition's position in variable, and the default value gets the same
			// id; for example, the third variable added gets id 2.
			var id     = _defs.variable.Count;
			_defs.variable.Add( def );

			val.id     = id;
			_defs.defaults.Add( val );

			// A repeated name overwrites these lookup entries, but both lists still keep the
			// earlier entries as well.
			_globalDefs[ def.id ]    = new Tuple<InsightVariableDef, int>( def, id );
			_globalValues[ def.id ]  = val;
		}

		private void AddGlobals()
		{
			foreach ( string varName in _variablesToExtract )
			{
				var def  = VarDef( varName );
				var val  = VarVal( def.type, varName );

				AddVariable( def, val );
			}
		}

		public void UpdateScope( List<InsightVarValue> variables )
		{
			foreach ( string varName in _variablesToExtract )
			{
				AddScopeVariable( varName, variables );
			}
		}

		private void AddScopeVariable( string name, List<InsightVarValue> variables )
		{
			// create new scope variable
			if ( variables == null )
			{
				throw new VarBuilderException( "No variables provided." );
			}

			var def        =  _globalDefs[ name ];
			if ( def == null )
			{
				throw new VarBuilderException( "Trying to add scope variable undefined in global scope:" + name );
			}

			var globalVal  =  _globalValues[ name ];
			if ( globalVal == null )
			{
				throw new VarBuilderException( "Trying to add scope variable with undefined value in global scope:" + name );
			}

			// Builds a fresh value from the factory instead of copying the global one, then reuses
			// the global id so both point to the same definition.
			var scopeVal        = VarVal( def.Item1.type, name );
			scopeVal.id       = def.Item2;

			// no need to add default values and duplicates
			if ( !InsightVarValue.AreDuplicates( globalVal, scopeVal ) )
			{
				// Appends only when AreDuplicates reports a difference from the global default;
				// otherwise the caller's list is left unchanged.
				variables.Add( scopeVal );
			}
		}

		public InsightVariablesDefs Build() => _defs;
	}
}
