using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// This class implements a factory for the CANopen FDT communication service.
	/// </summary>
	[TypeGuid("{50BCE0DA-D285-4c28-A8C4-A2AD1087589F}")]
	public class CANopenFactory : IFdtServiceFactory2
	{
		/// <summary>
		/// Fixed bus category identifier reported to the FDT communication manager; it must not
		/// change or the services will no longer match.
		/// </summary>
		private Guid _busCategory = new Guid("5ACF9421-8950-4d76-845D-0DBA019A4944");
		
		private string _busCategoryName	= "CANopen";
		
		private string _communicationType = "required";

		#region IFdtServiceFactory Members

		/// <summary>
		/// Checks if the IDeviceObject device or one of its connectors is CANopen related!
		/// </summary>
		/// <param name="device">The device being checked for CANopen services</param>
		/// <returns>True if the device is CANopen related, otherwise false</returns>
		public bool GetMatch(IDeviceObject device)
		{
			// Matches if any connector is a CAN interface or a CANopen manager; a null device
			// never matches.
			bool ret = false;
			if (device != null)
			{
				foreach (IConnector aConn in device.Connectors)
				{
					if (aConn.ModuleType == CANConstants.CAN_TYPE)
					{
						ret = true;
					}
					else if (aConn.ModuleType == CANConstants.CANOPEN_MANAGER)
					{
						ret = true;
					}
				} 

			}
			return ret;
		}


		public Guid GetBusCategory
		{
			get { return _busCategory; }
		}
		

		/// <summary>
		/// Returns the supported protocol.
		/// </summary>
		public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType)
		{
			busCategory = _busCategory;
			busCategoryName	= _busCategoryName;
			communicationType = _communicationType;
		}


		/// <summary>
		/// Not supported by this factory; use the overload taking a callback.
		/// </summary>
		/// <param name="device">Device object to create the service for.</param>
		public IFdtComService CreateFdtService(IDeviceObject device)
		{
			// Always throws, because the CANopen service cannot be built without a callback for
			// reporting back to the communication manager.
			throw new InvalidOperationException("This factory does not support this constructor. Use the other overload from IFdtServiceFactory2!");
		}
		#endregion

		public IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback)
		{			
			// Each call creates a separate service bound to this device and callback.
			return new CANopenFDTService(device, callback);
		}
	}
}
