/*
 * Event data naming a driver and what happened to it (New, Update or Delete, as
 * BlockDriverReference reads them); both values stay settable after construction.
 */
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class DriverEventArgs : EventArgs
	{
		private ICmpBlkDrv _driver;
		private DriverEventType _eventType;

		public ICmpBlkDrv Driver
		{
			get { return _driver; }
			set { _driver = value; }
		}

		public DriverEventType EventType
		{
			get { return _eventType; }
			set { _eventType = value; }
		}

		public DriverEventArgs(ICmpBlkDrv driver, DriverEventType eventType)
		{
			_driver = driver;
			_eventType = eventType;
		}
	}
}
