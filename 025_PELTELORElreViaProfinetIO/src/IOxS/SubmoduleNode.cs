/*
 * Row for one submodule of a device. It carries the device and submodule that child IO and status
 * nodes, and the controller, reach through SubmoduleNode. It is never editable. Column 0 shows a
 * shared icon with the submodule name, the Slot and Subslot indices return numbers, and every
 * other index returns an empty string.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class SubmoduleNode : IOxSNodeBase
	{
		#region instance data

		private IOxSController model;
		private PNIODevice pnDevice;
		private Submodule submodule;
		private ushort slot;

		/// <summary>
		/// Static, so the icon is read once and shared by every submodule row.
		/// </summary>
		private static Icon s_icon = Strings.SubmoduleIcon;

		#endregion

		internal PNIODevice PnDevice
		{
			get { return pnDevice; }
		}

		internal Submodule Submodule
		{
			get { return submodule; }
		}

		/// <summary>
		/// The slot comes from the slave's or the module's module entry; for any other device kind
		/// it stays 0.
		/// </summary>
		internal SubmoduleNode(IOxSController model, PNIODevice pnDevice, Submodule submodule)
		{
			this.model = model;
			this.pnDevice = pnDevice;
			this.submodule = submodule;

			if (pnDevice is SlaveConfig)
			{
				SlaveConfig slaveConfig = pnDevice as SlaveConfig;
				slot = slaveConfig.module.slotNumber;
				return;
			}
			if (pnDevice is ModuleConfig)
			{
				ModuleConfig moduleConfig = pnDevice as ModuleConfig;
				slot = moduleConfig.module.slotNumber;
			}
		}

		/// <summary>
		/// The ID combines device guid, slot and the submodule's subslot, with posId 0. Two
		/// submodules of one device share an ID only if they share a subslot.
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
			id.subslot = submodule.subslotNumber;
			id.posId = 0L;
			return id;
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case IOxSColumnIndex.Submodule:
					return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(), submodule.submoduleName);
				case IOxSColumnIndex.Slot:
					return slot;
				case IOxSColumnIndex.Subslot:
					return submodule.subslotNumber;
				default:
					return string.Empty;
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
		}

		public override bool IsEditable(int nColumnIndex)
		{
			return false;
		}
	}
}
