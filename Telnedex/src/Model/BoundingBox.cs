using System;
using ProtoBuf;

namespace Telnedex.Model
{
	[ProtoContract]
	public class BoundingBox : IExtensible
	{
		/// <summary>
		/// Keeps unknown protobuf fields so a round trip does not lose them.
		/// </summary>
		private IExtension __pbn__extensionData;

		/// <summary>
		/// Constructor from 2d array - first index 2 second index 3 (x,y,z)
		/// </summary>
		/// <param name="box"></param>
		public BoundingBox( double[ , ] box )
		{
			// Row 0 holds the bottom corner and row 1 the top; columns are x, y, z, and z becomes
			// the height range.
			min = new Vector( box[ 0, 0 ], box[ 0, 1 ] );
			max = new Vector( box[ 1, 0 ], box[ 1, 1 ] );
			height = new Range( box[ 0, 2 ], box[ 1, 2 ] );
		}

		/// <summary>
		/// Constructor from 1d array - first 3 are x,y,z bottom, next 3 are x,y,z top
		/// </summary>
		/// <param name="box"></param>
		public BoundingBox( double[] box )
		{
			// The layout is x0, y0, z0, x1, y1, z1; for example [0,0,0, 10,20,5] gives a 10 by 20
			// footprint with height 0 to 5.
			min = new Vector( box[ 0 ], box[ 1 ] );
			max = new Vector( box[ 3 ], box[ 4 ] );
			height = new Range( box[ 2 ], box[ 5 ] );
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="box"></param>
		public BoundingBox( BoundingBox box )
		{
			// min and max must be set; only height may be null.
			min = box.min.Clone();
			max = box.max.Clone();
			height = box.height == null ? null : box.height.Clone();
		}

		public BoundingBox( Vector min, Vector max, Range height = null )
		{
			this.min = min;
			this.max = max;
			this.height = height;
		}

		public BoundingBox()
		{
		}

		/// <summary>
		/// Calculate and return size of bounding box from max and min, height range set to null
		/// </summary>
		/// <returns></returns>
		public Vector Size()
		{
			// Abs keeps the size positive even when min and max are swapped.
			return new Vector {
				x = Math.Abs( this.max.x - this.min.x ),
				y = Math.Abs( this.max.y - this.min.y )
			};
		}

		public double? Height()
		{
			if ( this.height != null )
			{
				// The result is not made absolute, so a reversed range gives a negative height.
				return this.height.max - this.height.min;
			}

			return null;
		}

		public Vector Center()
		{
			return new Vector {
				x = 0.5 * ( this.min.x + this.max.x ),
				y = 0.5 * ( this.min.y + this.max.y ),
			};
		}

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}

		[ProtoMember( 1 )]
		public Vector min { get; set; }

		[ProtoMember( 2 )]
		public Vector max { get; set; }

		[ProtoMember( 3 )]
		public Range height { get; set; }
	}
}
