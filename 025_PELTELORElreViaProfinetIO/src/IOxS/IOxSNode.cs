/*
 * Shows the input or output provider status entry of a submodule as a checkable row in the IOxS
 * tree table. Its active flag drives a checked or unchecked icon in the submodule column, and
 * ticking that cell passes the new state to the controller's UpdateIOXS. When a ChannelInfo is
 * attached, the variable, type and address columns show its mapping the same way IONode does, and
 * editing them opens the mapping editor. GetID gives each status kind its own fixed position
 * value, so both entries of a subslot get different IDs.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.Composer;
using IIoMapping = PELTELOR.ElreVia.DeviceObject.IIoMapping;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class IOxSNode : IOxSNodeBase
	{
		private static Image s_paramImage = null;
		private static Image s_structuredParamImage = null;
		private static Image s_inputChannelImage = null;
		private static Image s_outputChannelImage = null;
		private static Image s_manualAddressImage = null;

		/// <summary>
		/// The checkbox images come from embedded resources of the tree table control and are
		/// loaded when the type is initialized, unlike the icons above, which wait for the first
		/// constructor call.
		/// </summary>
		private static Image s_checkedImage		= ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
		private static Image s_uncheckedImage	= ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);

		/// <summary>
		/// The status kind selects both the label in the submodule column and the posId used in
		/// GetID.
		/// </summary>
		internal enum IOxSType 
		{ 
			InputPS, 
			OutputPS 
		};

		private IOxSController	controller;
		private SubmoduleNode	submoduleNode;
		private ChannelInfo		channelInfo;
		private IOxSType		type;
		private bool			active;

		#region Properties

		internal SubmoduleNode SubmoduleNode 
		{ 
			get { return submoduleNode; }
		}

		internal IOxSType Type
		{
			get { return type; }
		}

		/// <summary>
		/// Gets/sets a boolean value that indicates if the <see cref="IOxSNode"/> is active.
		/// </summary>
		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		#endregion

		#region Constructors

		internal IOxSNode(IOxSController controller, SubmoduleNode submoduleNode, ChannelInfo channelInfo, IOxSType type)
		{
			// All five icons load together on the first construction, keyed on
			// s_structuredParamImage, and are shared by later instances.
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
			this.type = type;

			// A node starts active exactly when it has a channel, so one built with a null
			// ChannelInfo starts unchecked.
			active = channelInfo != null;
		}

		#endregion

		#region IOxSNodeBase overrides

		protected override NodeID GetID()
		{
			NodeID nodeId = new NodeID();

			PNIODevice dev = SubmoduleNode.PnDevice;

			nodeId.guid = dev.guid;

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
				PNDeviceNode parent = SubmoduleNode.Parent as PNDeviceNode;

				nodeId.slot = parent.ID.slot;
			}

			nodeId.subslot = submoduleNode.Submodule.subslotNumber;

			// Instead of a channel position, each status kind gets its own fixed posId, so InputPS
			// and OutputPS of the same subslot give different NodeIDs; a kind outside the two
			// members leaves posId at zero.
			switch (Type)
			{
				case IOxSType.InputPS:
					nodeId.posId = 0xFFFFFFF0;
					break;
				case IOxSType.OutputPS:
					nodeId.posId = 0xFFFFFFF1;
					break;
			}

			return nodeId;
		}

		/// <summary>
		/// Listet und definiert die Daten je Spalte (nColumnIndex) dieses Knoten auf.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == IOxSColumnIndex.Submodule)
			{
				// The checkbox mirrors active, and the name is the localized label for the status
				// kind, staying empty for a kind outside the two members.
				Image image = active ? s_checkedImage : s_uncheckedImage;
				string name = string.Empty;

				switch (type)
				{
					case IOxSType.InputPS:
						name = Strings.IOxS_PSInput;
						break;
					case IOxSType.OutputPS:
						name = Strings.IOxS_PSOutput;
						break;
				}
				return new IconLabelTreeTableViewCellData(image, name);
			}
			else if (channelInfo != null)
			{
				switch (nColumnIndex)
				{
					case IOxSColumnIndex.Variable:
						IIoMapping mapping = channelInfo.mapping;
						// The same rule as for channels applies: the first mapped variable appears
						// only when the address is automatic.
						if(mapping.AutomaticIecAddress && mapping.VariableMappings.Count > 0)
							return mapping.VariableMappings[0].Variable;
						else
							return string.Empty;
					case IOxSColumnIndex.Type:
						return channelInfo.type;
					case IOxSColumnIndex.Address:
						string strIec = channelInfo.mapping.IecAddress;
						Image ackImg = channelInfo.mapping.AutomaticIecAddress ? null : s_manualAddressImage;
						return new IconLabelTreeTableViewCellData(ackImg, strIec);
					default:
						return string.Empty;
				}
			}
			else
				return string.Empty;
		}

		private Image GetImage()
		{
			Image image;

			// Chooses the input or output channel icon by status kind; the parameter icon is
			// reached only for a kind outside the two enum members.
			if (Type == IOxSType.InputPS)
			{
				image = s_inputChannelImage;
			}
			else if (Type == IOxSType.OutputPS)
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
				// The checkbox is always editable, while the mapping columns are editable only
				// when a channel is attached, matching what GetValue shows.
				case IOxSColumnIndex.Submodule:
					return true;
				case IOxSColumnIndex.Variable:
				case IOxSColumnIndex.Address:
				case IOxSColumnIndex.Mapping:
					return channelInfo != null;
				default:
					return false;
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
			// The cast happens before the column is known, so callers must pass a Boolean for
			// every editable column, including the mapping columns that do not use it.
			Boolean isChecked = (Boolean) value;
			switch (nColumnIndex)
			{
				case IOxSColumnIndex.Submodule:
					// The new checked state goes to the controller; active itself is not changed
					// here.
					this.controller.UpdateIOXS(this, isChecked);
					break;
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
