/*
 * Describes a build envelope inside a larger build volume, keeping each dimension in a nullable
 * double so protobuf-net writes only the values that were set. Each public property returns 0 when
 * its field is unset. The ShouldSerialize and Reset pairs follow protobuf-net's naming pattern for
 * conditional members. Margins and Center derive geometry from the stored sizes, and
 * WithinTolerance compares two envelopes dimension by dimension.
 */
using System;
using Newtonsoft.Json;
using ProtoBuf;

namespace Telnedex.Model
{
	[ProtoContract]
	public class BuildEnvelope : IExtensible
	{
		/// <summary>
		/// This is the absolute difference below which two values count as equal: 10.00005 against
		/// 10.0 passes, while 10.0002 against 10.0 fails.
		/// </summary>
		private const double Tolerance = 0.0001;

		private IExtension __pbn__extensionData;
		/// <summary>
		/// Null means the value was never set: the getter then reports 0, and the matching
		/// ShouldSerialize method returns false so the field is left out.
		/// </summary>
		private double? _width;
		private double? _depth;
		private double? _height;
		private double? _gutterX;
		private double? _gutterY;
		private double? _buildVolumeWidth;
		private double? _buildVolumeDepth;
		private double? _buildVolumeHeight;

		public BuildEnvelope()
		{
		}

		/// <summary>
		/// Margins between build volume and envelope on each side
		/// </summary>
		[JsonIgnore]
		public Vector Margins => new Vector( ( buildVolumeWidth - width ) / 2.0, ( buildVolumeDepth - depth ) / 2.0 );

		/// <summary>
		/// Center of the envelope
		/// </summary>
		[JsonIgnore]
		public Vector Center => new Vector( width / 2.0, depth / 2.0 );

		/// <summary>
		/// Compares height, width and depth of both the envelope and the build volume, but not
		/// gutters or tabInfo. Since unset values read as 0, an unset field equals an explicit 0,
		/// and a null env throws on the first access.
		/// </summary>
		public bool WithinTolerance( BuildEnvelope env )
		{
			return WithinTolerance( height, env.height ) &&
				WithinTolerance( buildVolumeHeight, env.buildVolumeHeight ) &&
				WithinTolerance( width, env.width ) &&
				WithinTolerance( buildVolumeWidth, env.buildVolumeWidth ) &&
				WithinTolerance( depth, env.depth ) &&
				WithinTolerance( buildVolumeDepth, env.buildVolumeDepth );
		}

		/// <summary>
		/// The comparison is strict, so a difference of exactly Tolerance does not count as within
		/// it.
		/// </summary>
		public static bool WithinTolerance( double v1, double v2 )
		{
			return Math.Abs( v1 - v2 ) < Tolerance;
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		[ProtoMember( 1 )]
		public double width
		{
			get => _width.GetValueOrDefault();
			set => _width = value;
		}

		public bool ShouldSerializewidth() => _width.HasValue;

		/// <summary>
		/// Returns the field to unset, so it reads as 0 and is no longer serialized.
		/// </summary>
		public void Resetwidth() => _width = null;

		[ProtoMember( 2 )]
		public double depth
		{
			get => _depth.GetValueOrDefault();
			set => _depth = value;
		}

		public bool ShouldSerializedepth() => _depth.HasValue;

		public void Resetdepth() => _depth = null;

		[ProtoMember( 3 )]
		public double height
		{
			get => _height.GetValueOrDefault();
			set => _height = value;
		}

		public bool ShouldSerializeheight() => _height.HasValue;

		public void Resetheight() => _height = null;

		[ProtoMember( 4 )]
		public double gutterX
		{
			get => _gutterX.GetValueOrDefault();
			set => _gutterX = value;
		}

		public bool ShouldSerializegutterX() => _gutterX.HasValue;

		public void ResetgutterX() => _gutterX = null;

		[ProtoMember( 5 )]
		public double gutterY
		{
			get => _gutterY.GetValueOrDefault();
			set => _gutterY = value;
		}

		public bool ShouldSerializegutterY() => _gutterY.HasValue;

		public void ResetgutterY() => _gutterY = null;

		[ProtoMember( 6 )]
		public double buildVolumeWidth
		{
			get => _buildVolumeWidth.GetValueOrDefault();
			set => _buildVolumeWidth = value;
		}

		public bool ShouldSerializebuildVolumeWidth() => _buildVolumeWidth.HasValue;

		public void ResetbuildVolumeWidth() => _buildVolumeWidth = null;

		[ProtoMember( 7 )]
		public double buildVolumeDepth
		{
			get => _buildVolumeDepth.GetValueOrDefault();
			set => _buildVolumeDepth = value;
		}

		public bool ShouldSerializebuildVolumeDepth() => _buildVolumeDepth.HasValue;

		public void ResetbuildVolumeDepth() => _buildVolumeDepth = null;

		[ProtoMember( 8 )]
		public double buildVolumeHeight
		{
			get => _buildVolumeHeight.GetValueOrDefault();
			set => _buildVolumeHeight = value;
		}

		public bool ShouldSerializebuildVolumeHeight() => _buildVolumeHeight.HasValue;

		public void ResetbuildVolumeHeight() => _buildVolumeHeight = null;

		[ProtoMember( 9 )]
		public TabInfo tabInfo { get; set; }
	}
}
