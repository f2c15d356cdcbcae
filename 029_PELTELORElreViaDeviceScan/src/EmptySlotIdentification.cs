/*
 * Supplies a fixed identification for an empty slot; each property returns the same constant on
 * every call, and the class holds no state.
 */
namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core;

	#endregion

	/// <summary>
	/// A description of a empty slot for DeviceIdentification
	/// </summary>
	internal class EmptySlotIdentification : IDeviceIdentification
	{
		#region IDeviceIdentification Members

		public string Id
		{
			get { return "0000 0000"; }
		}

		public string Version
		{
			get { return "3.0.0.0"; }
		}

		public int Type
		{
			get { return 0; }
		}

		#endregion
	}
}
