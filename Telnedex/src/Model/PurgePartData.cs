/*
 * Protobuf messages that describe purge towers and which tower a slice height and a material use.
 * PurgePartData holds a tower's template names and sizes by position. Its comparer treats two
 * towers as equal when both lists match element by element, with names compared ignoring case and
 * sizes compared by Vector.XYComparer. PurgePartSliceHeightMapping keeps a default tower index and
 * base layers for one slice height, which it matches within SliceHeightUtils' tolerance. It also
 * keeps PurgePartMaterialMapping entries that pair a material, matched ignoring case, with its own
 * tower index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Telnedex.Utils;

namespace Telnedex.Model
{
	/// <summary>
	/// One purge tower: its template names and sizes, in parallel lists, and its index in
	/// PurgePartInfo.towers.
	/// </summary>
	[ProtoContract]
	public class PurgePartData : IExtensible
	{
		private IExtension __pbn__extensionData;

		/// <summary>
		/// Invariant comparison that ignores case, so "Tower" and "tower" count as the same name.
		/// </summary>
		public static readonly IEqualityComparer<string> TowerNameComparer = StringComparer.InvariantCultureIgnoreCase;
		public static readonly IEqualityComparer<Vector> TowerSizeComparer = Vector.XYComparer;
		public static readonly IEqualityComparer<PurgePartData> TowerComparer = new SameTowersComparer();

		/// <summary>
		/// Paired with towerSize by position; equality checks order as well as content.
		/// </summary>
		[ProtoMember( 1 )]
		public List<string> towerName { get; } = new List<string>();

		[ProtoMember( 2 )]
		public List<Vector> towerSize { get; } = new List<Vector>();

		[ProtoMember( 3 )]
		public int towerIndex { get; set; }

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		/// <summary>
		/// Equal when the names and sizes are; the index is not compared.
		/// </summary>
		private sealed class SameTowersComparer : IEqualityComparer<PurgePartData>
		{
			public bool Equals( PurgePartData a, PurgePartData b )
			{
				if ( ReferenceEquals( a, b ) )
					return true;
				if ( a == null || b == null )
					return false;
				// Order matters: names [A, B] and [B, A] differ, while "A" and "a" match.
				return a.towerName.SequenceEqual( b.towerName, TowerNameComparer ) && a.towerSize.SequenceEqual( b.towerSize, TowerSizeComparer );
			}

			public int GetHashCode( PurgePartData obj )
			{
				// Only the name count is hashed, because names that differ in case, or sizes that
				// differ within tolerance, still compare equal and must give the same hash.
				return obj == null ? 0 : obj.towerName.Count;
			}
		}
	}

	/// <summary>
	/// A material that uses another tower than its slice height's default.
	/// </summary>
	[ProtoContract]
	public class PurgePartMaterialMapping : IExtensible
	{
		private IExtension __pbn__extensionData;

		public PurgePartMaterialMapping()
		{
		}

		public PurgePartMaterialMapping( string material, int towerIndex )
		{
			this.material = material;
			this.towerIndex = towerIndex;
		}

		/// <summary>
		/// IsRequired makes protobuf-net write the field even when it holds its default.
		/// </summary>
		[ProtoMember( 1, IsRequired = true )]
		public string material { get; set; }

		[ProtoMember( 2, IsRequired = true )]
		public int towerIndex { get; set; }

		public bool Matches( string mainMaterial ) => string.Equals( material, mainMaterial, StringComparison.InvariantCultureIgnoreCase );

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}

	/// <summary>
	/// Tower and base layers for one slice height: a default plus per-material exceptions.
	/// </summary>
	[ProtoContract]
	public class PurgePartSliceHeightMapping : IExtensible
	{
		private IExtension __pbn__extensionData;

		public PurgePartSliceHeightMapping()
		{
		}

		public PurgePartSliceHeightMapping( double sliceHeight, int defaultTowerIndex )
		{
			this.sliceHeight = sliceHeight;
			this.defaultTowerIndex = defaultTowerIndex;
		}

		[ProtoMember( 1, IsRequired = true )]
		public double sliceHeight { get; set; }

		[ProtoMember( 2 )]
		public int defaultTowerIndex { get; set; }

		[ProtoMember( 3 )]
		public List<PurgePartMaterialMapping> materialMapping { get; } = new List<PurgePartMaterialMapping>();

		[ProtoMember( 4 )]
		public List<BaseLayers> baseLayers { get; } = new List<BaseLayers>();

		[ProtoMember( 5 )]
		public int defaultBaseLayers { get; set; }

		/// <summary>
		/// Uses SliceHeightUtils.Equals instead of ==, so a height that differs only within its
		/// tolerance still matches.
		/// </summary>
		public bool Matches( double height ) => SliceHeightUtils.Equals( sliceHeight, height );

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}
}
