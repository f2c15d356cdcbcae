/*
 * Non-editable row for a module or submodule device. It shows the device's icon and name in the
 * first column and an empty string in every other column.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class PNDeviceNode : IOxSNodeBase
	{
		#region instance data

		private IOxSController model;
		private PNIODevice pnDevice;
		private Icon _icon;

		#endregion

		internal PNIODevice PnDevice
		{
			get { return pnDevice; }
			set { pnDevice = value; }
		}

		internal PNDeviceNode(IOxSController model, PNIODevice pnDevice)
		{
			this.model = model;
			this.pnDevice = pnDevice;
		}

		/// <summary>
		/// The ID is the device guid, with the slot from a module or slave config. For other device
		/// kinds the slot is left unset. The subslot is fixed at 65535 and posId at 0.
		/// </summary>
		protected override NodeID GetID()
		{
			NodeID id = new NodeID();
			id.guid = pnDevice.guid;
			if (pnDevice is ModuleConfig)
			{
				id.slot = ((ModuleConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SlaveConfig)
			{
				id.slot = ((SlaveConfig)pnDevice).module.slotNumber;
			}
			id.subslot = 65535;
			id.posId = 0L;
			return id;
		}

		public Icon Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == IOxSColumnIndex.Submodule)
			{
				// Uses the Icon set by DisplayData after construction.
				return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), pnDevice.deviceName);
			}
			return string.Empty;
		}

		public override bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public override void SetValue(int nColumnIndex, object value)
		{
		}
	}
}
