/*
 * Shows one channel of a submodule as a row in the IOxS tree table, turning its ChannelInfo and IO
 * mapping into cell values. The tree asks GetValue for each column, GetImage picks the row icon
 * from child count, parent and ChannelType, and GetID builds a NodeID from the device guid, slot,
 * subslot and channel position. Edits to the variable, address or mapping columns never store the
 * typed value; they hand the node to the controller's mapping editor. The icons are static and
 * shared by every instance.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.Composer;
using IIoMapping = PELTELOR.ElreVia.DeviceObject.IIoMapping;
using ChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class IONode : IOxSNodeBase
	{
		private static Image s_paramImage = null;
		private static Image s_structuredParamImage = null;
		private static Image s_inputChannelImage = null;
		private static Image s_outputChannelImage = null;
		private static Image s_manualAddressImage = null;

		private IOxSController	controller;
		private SubmoduleNode	submoduleNode;
		private ChannelInfo		channelInfo;
		private ChannelType		_channelType;

		#region Properties

		/// <summary>
		/// Gets the <see cref="SubmoduleNode"/>.
		/// </summary>
		internal SubmoduleNode SubmoduleNode 
		{ 
			get { return submoduleNode; }
		}

		internal ChannelInfo ChannelInfo
		{
			get { return channelInfo; }
		}

		#endregion

		internal IONode(IOxSController controller, SubmoduleNode submoduleNode, ChannelInfo channelInfo)
		{
			// Only s_structuredParamImage is checked, so all five icons are loaded together by the
			// first constructor call and reused by every later node.
			if (s_structuredParamImage == null)
			{
				s_paramImage = Strings.ParameterSmall.ToBitmap();
				s_structuredParamImage = Strings.StructuredParameterSmall.ToBitmap();
				s_inputChannelImage = Strings.InputChannelSmall.ToBitmap();
				s_outputChannelImage = Strings.OutputChannelSmall.ToBitmap();
				s_manualAddressImage = Strings.ManualAddress.ToBitmap();
			}

			this.controller = controller;
			this.submoduleNode = submoduleNode;
			this.channelInfo = channelInfo;
		}

		#region IOxSNodeBase overrides

		protected override NodeID GetID()
		{
			NodeID nodeId = new NodeID();

			PNIODevice dev = SubmoduleNode.PnDevice;

			nodeId.guid = dev.guid;

			// The slot comes from the module for module and slave configs, and from the parent
			// device node's ID for a submodule config; for any other device type the slot keeps
			// its default of zero.
			if (dev is ModuleConfig)
			{
				nodeId.slot = ((ModuleConfig)dev).module.slotNumber;
			}
			else if (dev is SlaveConfig)
			{
				nodeId.slot = ((SlaveConfig)dev).module.slotNumber;
			}
			else if (dev is SubmoduleConfig)
			{
				// This branch expects the submodule node to sit directly under a PNDeviceNode,
				// because the as cast yields null otherwise and reading ID would then throw.
				PNDeviceNode parent = SubmoduleNode.Parent as PNDeviceNode;

				nodeId.slot = parent.ID.slot;
			}

			nodeId.subslot = submoduleNode.Submodule.subslotNumber;

			// Channel
			nodeId.posId = channelInfo.posId;

			return nodeId;
		}

		/// <summary>
		/// Listet und definiert die Daten je Spalte (nColumnIndex) dieses Knoten auf.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case IOxSColumnIndex.Submodule:
					return new IconLabelTreeTableViewCellData(GetImage(), channelInfo.name);
				case IOxSColumnIndex.Variable:
					IIoMapping mapping = channelInfo.mapping;
					// A variable is shown only for an automatic address with at least one mapping,
					// and then only the first mapping's variable; a manually addressed channel
					// shows an empty cell.
					if (mapping.AutomaticIecAddress && mapping.VariableMappings.Count > 0)
						return mapping.VariableMappings[0].Variable;
					else
						return string.Empty;
				case IOxSColumnIndex.Type:
					return channelInfo.type;
				case IOxSColumnIndex.Address:
					string strIec = channelInfo.mapping.IecAddress;
					// The manual-address icon marks channels whose IEC address was not assigned
					// automatically; automatically addressed channels get no icon.
					Image ackImg = channelInfo.mapping.AutomaticIecAddress ? null : s_manualAddressImage;
					return new IconLabelTreeTableViewCellData(ackImg, strIec);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Assigned from outside; GetImage reads it to choose the input or output icon for
		/// root-level channels.
		/// </summary>
		public ChannelType ChannelType
		{
			get { return this._channelType;}
			set { this._channelType = value;}
		}

		private Image GetImage()
		{
			Image image;
			// A channel directly under a submodule, not nested inside another IONode, counts as
			// root level.
			bool rootLevelChannel = !(Parent is IONode);

			// Children win over direction: a root INPUT channel with two sub-channels shows the
			// structured icon, and a nested INPUT leaf falls through to the plain parameter icon.
			if (ChildCount > 0)
			{
				image = s_structuredParamImage;
			}
			else if (rootLevelChannel && ChannelType == ChannelType.INPUT)
			{
				image = s_inputChannelImage;
			}
			else if (rootLevelChannel && ChannelType == ChannelType.OUTPUT)
			{
				image = s_outputChannelImage;
			}
			else
			{
				image = s_paramImage;
			}
			return image;
		}

		public override bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case IOxSColumnIndex.Variable:
				case IOxSColumnIndex.Address:
				case IOxSColumnIndex.Mapping:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The value argument is ignored: each editable column just opens the controller's mapping
		/// editor for this node, and other columns do nothing.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case IOxSColumnIndex.Variable:
				case IOxSColumnIndex.Address:
				case IOxSColumnIndex.Mapping:
					controller.OpenMappingEditor(this);
					break;
			}
		}

		#endregion
	}
}
