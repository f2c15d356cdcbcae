/*
 * Offers the online status page only for client-role connectors of module type 81, 82 or 84 that
 * also pass the PNIO2 config check. For those, it builds a StatusPageControl that unregisters its
 * controller when it is disposed.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    [TypeGuid("{1D64F419-0287-4a70-863E-62CE33DC3242}")]
    class StatusPageControlFactory : IStatusPageAdditionalControlFactory
	{
		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			// Because of &&, CheckPNIO2Config runs only after the type and role test has passed.
			return (((connector.ModuleType == 81) && (connector.ConnectorRole == ConnectorRole.Client))		// ioController
				|| ((connector.ModuleType == 82) && (connector.ConnectorRole == ConnectorRole.Client))	// ioController_RT	
				|| ((connector.ModuleType == 84) && (connector.ConnectorRole == ConnectorRole.Client)))	// ioController_IRT	
				&& ConfigManager.CheckPNIO2Config(connector);
		}

		public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
		{
			var statusControl = new StatusPageControl(deviceObject, connector);
			try
			{
                // Hooking Disposed ties controller cleanup to the control's lifetime; if attaching
                // throws, the exception is ignored and the control is still returned.
                statusControl.Disposed += delegate
                {
                    statusControl.Unregister();
                };
			}
            catch (Exception)
			{
			}

            return statusControl;
		}
	}
}
