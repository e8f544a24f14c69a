/*
 * Stores a main material, a support material and a layer count as a protobuf-net message. Matches
 * compares both materials against a pair of names, ignoring case under the invariant culture.
 */
using System;
using ProtoBuf;

namespace Telnedex.Model
{
	[ProtoContract]
	public class BaseLayers : IExtensible
	{
		private IExtension __pbn__extensionData;

		public BaseLayers( string mainMaterial, string altMaterial, int layers )
		{
			material   = mainMaterial;
			support    = altMaterial;
			this.layers = layers;
		}

		public BaseLayers()
		{
		}

		/// <summary>
		/// Both names must match. Because String.Equals treats two nulls as equal, a null argument
		/// matches only a null stored value.
		/// </summary>
		public bool Matches( string mainMaterial, string altMaterial )
		{
			return String.Equals( material, mainMaterial, StringComparison.InvariantCultureIgnoreCase ) && String.Equals( support, altMaterial, StringComparison.InvariantCultureIgnoreCase );
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		[ProtoMember( 1, IsRequired = true )]
		public string material { get; set; }

		[ProtoMember( 2, IsRequired = true )]
		public string support { get; set; }

		[ProtoMember( 3, IsRequired = true )]
		public int layers { get; set; }
	}
}
