using ProtoBuf;

namespace Telnedex.Model
{
	/// <summary>
	/// The tab strip behind the tray: it starts gutter past the build volume's depth and is depth
	/// deep.
	/// </summary>
	[ProtoContract]
	public class TabInfo : IExtensible
	{
		private IExtension __pbn__extensionData;

		[ProtoMember( 1 )]
		public double gutter { get; set; }

		[ProtoMember( 2 )]
		public double depth { get; set; }

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
		{
			return Extensible.GetExtensionObject( ref __pbn__extensionData, createIfMissing );
		}
	}
}
