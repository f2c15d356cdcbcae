/*
 * Holds one node's ID, device type and meta object, plus SDO channel numbers keyed by node ID. It
 * uses them to build a display label for a given node ID.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal class NodeIDInfo
	{
		public uint uiNodeID;
		public CANopenDeviceType eDeviceType;
		public IMetaObject metadevice;
		public Dictionary<uint, uint> dtSDOChannelsByNodeID = new Dictionary<uint, uint>();
		
		/// <summary>
		/// The label is the device name. For a CANopen manager, a heartbeat producer note is added
		/// only when uiNodeID differs from the node's own ID. For other devices, the SDO channel
		/// mapped to that ID is appended, if there is one.
		/// </summary>
		public string GetNodeIDIdentifier(uint uiNodeID)
		{
			string ret;
			uint sdochannel=0;
			
			ret = metadevice.Name;
			if(eDeviceType == CANopenDeviceType.CANOPEN_MANAGER)
			{
				if(uiNodeID != this.uiNodeID )
					ret += " (" + Strings.HeartbeatProducerNodeID + ")";
			}
			else if(dtSDOChannelsByNodeID.TryGetValue(uiNodeID, out sdochannel))
			{
				ret += " (" +Strings.SDOChannel + " " +sdochannel.ToString() + ")";
			}
			return ret;
		}
	}
}
