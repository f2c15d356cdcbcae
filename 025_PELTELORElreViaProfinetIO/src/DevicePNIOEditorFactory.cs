/*
 * Chooses the connector editor for PROFINET IO connectors by matching connector role and module
 * type: GetMatch scores a connector and Create builds the matching editor. The two methods
 * recognise the same six role/type pairs, so a pair added to one must be added to the other.
 */
#region Using


using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO {
	#region Factory
	
	[TypeGuid("{8FB9A56D-F7CA-4bcb-9C91-A9F5BFD1DD05}")]
	internal class DevicePNIOEditorFactory : IConnectorEditorFactory {
		
		#region IConnectorEditorFactory
		
		/// <summary>
		/// Master and slave editors receive the connector because their constructors read its meta
		/// object; the other editors take no arguments. deviceObject and paramFilter are not used
		/// here, and an unmatched pair yields null.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) {
			if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == ModuleTypeIds.PNIOMaster) 
				return new PNIOMasterConnectorEditor(connector);
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOSlave) 
				return new PNIOSlaveConnectorEditor(connector);
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOModule)
				return new PNIOModuleConnectorEditor();
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOSubmodule)
				return new PNIOSubmoduleConnectorEditor();
			if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == ModuleTypeIds.PNIODevice)
				return new PNIODeviceConnectorEditor();
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIODeviceModule)
				return new PNIODeviceModuleConnectorEditor();
			return null;
		}
		
		/// <summary>
		/// Returns 100 for each recognised role/type pair. It returns -1 for any other pair, and
		/// also when either argument is null, before the connector is read.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector) {
			if (deviceObject == null || connector == null)
				return -1;

			if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == ModuleTypeIds.PNIOMaster) 
				return 100;
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOSlave)
				return 100;
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOModule) 
				return 100;
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIOSubmodule) 
				return 100;
			if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == ModuleTypeIds.PNIODevice) 
				return 100;
			if (connector.ConnectorRole == ConnectorRole.Child && connector.ModuleType == ModuleTypeIds.PNIODeviceModule) 
				return 100;

			return -1;
		}

		#endregion
	}
	#endregion
}
