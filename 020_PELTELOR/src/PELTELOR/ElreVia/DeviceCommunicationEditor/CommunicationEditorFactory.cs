/*
 * Carries a fixed type GUID and rates a device object as a match (0) when it allows direct
 * communication and as no match (-1) otherwise; Create builds a DeviceCommunicationEditor for that
 * device object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region CommDeviceEditorFactory

	[TypeGuid("{9b787fc7-e6d5-4af3-9317-ee531a45193e}")]
	public class CommunicationEditorFactory : IDeviceCommunicationEditorFactory
	{
		public int GetMatch(IDeviceObject deviceObject)
		{
			if (deviceObject.AllowsDirectCommunication == true)
				return 0;
			return -1;
		}

		public ICommunicationEditor Create(IDeviceObject deviceObject)
		{
			DeviceCommunicationEditor editor = new DeviceCommunicationEditor(deviceObject);
			return editor;
		}
	}
	#endregion
}
