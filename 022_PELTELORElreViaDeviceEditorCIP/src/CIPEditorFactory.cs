using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Creates the CIP editor for the connectors of an EtherNet/IP remote adapter, a module of a
	/// local adapter and a DeviceNet slave; -1 for all others.
	/// </summary>
	[TypeGuid("{6C0E3B52-7D4A-4F1E-9B8C-2A5D0C9E4F17}")]
	public class CIPEditorFactory : IConnectorEditorFactory
	{
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			switch (connector.ModuleType)
			{
				case CIPTargetEditorBase.ENIP_REMOTE_ADAPTER:
				case CIPTargetEditorBase.ENIP_LOCAL_MODULE:
				case CIPTargetEditorBase.DEVICENET_SLAVE:
					return 100;
			}
			return -1;
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return GetMatch(deviceObject, connector) < 0 ? null : new CIPTargetEditorBase(connector, paramFilter);
		}
	}
}
