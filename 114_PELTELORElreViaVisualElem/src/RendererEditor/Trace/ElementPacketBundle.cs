/*
 * Serializable pair holding a trace packet and the visual element it belongs to. It is the value
 * the trace renderers and editors display and replace in the property view.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	[TypeGuid("{DF0AEF0C-343A-4E00-B688-501971292A8D}")]
	[StorageVersion("3.5.2.0")]
	public sealed class ElementPacketBundle : GenericObject2, ITraceMgrPacketContainer
	{
		/// <summary>
		/// Duplication copies only the reference to the element, so copies share it.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		private GenericVisualElem _element;
		/// <summary>
		/// The packet is serialized under the name "Packet", and a duplicate gets a new packet
		/// object.
		/// </summary>
		[DefaultSerialization("Packet")]
		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private TraceMgrPacket _packet;
		public ElementPacketBundle()
		{
		}
		internal ElementPacketBundle(TraceMgrPacket packet)
		{
			_packet = packet;
		}
		public ITraceMgrPacket Packet
		{
			get
			{
				return _packet;
			}
			set
			{
				// The `as` cast means any ITraceMgrPacket that is not a TraceMgrPacket is stored
				// as null. The renderers then show an empty cell.
				_packet = value as TraceMgrPacket;
			}
		}
		public IVisualElem Element
		{
			get
			{
				return _element;
			}
			set
			{
				// Likewise, elements that are not a GenericVisualElem become null.
				_element = value as GenericVisualElem;
			}
		}
	}
}
