namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core;


	#endregion

	/// <summary>
	/// A description of a devices to filter in device config
	/// </summary>
	internal class DeviceFilter
	{
		#region Fields

		public bool NotInProject; // show only devices not in project device tree (false = only project devices)
		/// <summary>
		/// VendorId and DeviceId use -1, not 0, to mean "no filter", so 0 remains a real filter
		/// value.
		/// </summary>
		public int VendorId = -1; // Vendor ID of device. -1 = no filter active
		public int DeviceId = -1; // Device ID/product code of device. -1 = no filter active
        public string DeviceType = string.Empty; // device type
		#endregion

	}
}
