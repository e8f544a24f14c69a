/*
 * Maps a combination of model material, support material and slice height to one of a list of
 * alternative build envelopes. When nothing matches, it falls back to a default supplied by the
 * caller. Material names compare ignoring case, while slice heights compare through
 * SliceHeightUtils.Equals.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Telnedex.Utils;

namespace Telnedex.Model
{
	[ProtoContract]
	public class EnvelopeOverrides : IExtensible
	{
		private IExtension __pbn__extensionData;

		/// <summary>
		/// Helper method that return a build envelope override if one exists
		/// </summary>
		/// <param name="defaultEnvelope"></param>
		/// <param name="overrides"></param>
		/// <param name="modelMaterial"></param>
		/// <param name="supportMaterial"></param>
		/// <param name="sliceHeight"></param>
		/// <returns></returns>
		public static BuildEnvelope GetBuildEnvelopeOverride( BuildEnvelope defaultEnvelope, EnvelopeOverrides overrides,
			string modelMaterial, string supportMaterial, double sliceHeight )
		{
			// A missing overrides object is treated as having no matching entries.
			if ( overrides == null )
			{
				return defaultEnvelope;
			}
			return overrides.Find( modelMaterial, supportMaterial, sliceHeight, defaultEnvelope );
		}

		internal BuildEnvelope Find( string modelMaterial, string supportMaterial, double sliceHeight, BuildEnvelope defaultEnvelope )
		{
			// The first matching entry wins, so later entries for the same combination are never
			// reached.
			MaterialSliceHeightOverride ov = overrides.Find( entry =>
				String.Equals( entry.modelMaterial, modelMaterial, StringComparison.InvariantCultureIgnoreCase ) &&
					String.Equals( entry.supportMaterial, supportMaterial, StringComparison.InvariantCultureIgnoreCase ) &&
					SliceHeightUtils.Equals(entry.slice_height, sliceHeight));
			if ( ov != null )
			{
				// envelopeIndex is used directly as a list index, so it must lie within envelopes
				// or the lookup throws.
				return envelopes[ ov.envelopeIndex ];
			}

			return defaultEnvelope;
		}

		public bool IsEmpty()
		{
			// Checks only envelopes, so an instance with override entries but no envelopes still
			// counts as empty.
			return envelopes == null || envelopes.Count < 1;
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		[ProtoMember( 1 )]
		public List<BuildEnvelope> envelopes { get; } = new List<BuildEnvelope>();

		[ProtoMember( 2 )]
		public List<MaterialSliceHeightOverride> overrides { get; } = new List<MaterialSliceHeightOverride>();
	}
}
