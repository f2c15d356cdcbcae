/*
 * Holds the packet that GetTree turns into a diff tree, plus switches that choose which sections
 * appear. Every switch starts true, so a new context shows everything. The trigger, autostart and
 * runtime buffer switches matter only while ShowPacket is true. If ShowPacket is false and
 * ShowAppearanceSettings is true, the appearance node becomes the returned root.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.SnippetContext
{
	[TypeGuid("{42E59DF8-936E-44D7-A9CA-675E7303D004}")]
	internal sealed class TraceMgrPacketDiffGenericSnippetContext : ITraceMgrPacketDiffGenericSnippetContext
	{
		#region Members

		/// <summary>
		/// GetTree reads the trigger, flags, task and appearance settings from this packet.
		/// </summary>
		private ITraceMgrPacket	_packet;

		private bool _bShowPacket					= true;
		private bool _bShowTrigger					= true;
		private bool _bShowAutostart				= true;
		private bool _bShowAppearanceSettings		= true;
		/// <summary>
		/// The runtime buffer node also requires the packet to implement ITraceMgrPacket2.
		/// </summary>
		private bool _bShowAdditionalRuntimeBuffer	= true;
		/// <summary>
		/// Both X-axis switches apply only to the time axis. The common Y axis always shows its
		/// scale mode and fixed distance settings.
		/// </summary>
		private bool _bShowXAxisScaleMode			= true;
		private bool _bShowXAxisFixedDistance		= true;

		#endregion

		#region ITraceMgrPacketDiffGenericSnippetContext Members

		public ITraceMgrPacket Packet
		{
			get
			{
				return _packet;
			}
			set
			{
				_packet = value;
			}
		}

		public bool ShowPacket
		{
			get
			{
				return _bShowPacket;
			}
			set
			{
				_bShowPacket = value;
			}
		}
		public bool ShowTrigger
		{
			get
			{
				return _bShowTrigger;
			}
			set
			{
				_bShowTrigger = value;
			}
		}
		public bool ShowAutostart
		{
			get
			{
				return _bShowAutostart;
			}
			set
			{
				_bShowAutostart = value;
			}
		}
		public bool ShowAppearanceSettings
		{
			get
			{
				return _bShowAppearanceSettings;
			}
			set
			{
				_bShowAppearanceSettings = value;
			}
		}
		public bool ShowAdditionalRuntimeBuffer
		{
			get
			{
				return _bShowAdditionalRuntimeBuffer;
			}
			set
			{
				_bShowAdditionalRuntimeBuffer = value;
			}
		}
		public bool ShowXAxisScaleMode
		{
			get
			{
				return _bShowXAxisScaleMode;
			}
			set
			{
				_bShowXAxisScaleMode = value;
			}
		}
		public bool ShowXAxisFixedDistance
		{
			get
			{
				return _bShowXAxisFixedDistance;
			}
			set
			{
				_bShowXAxisFixedDistance = value;
			}
		}

		#endregion
	}

}
