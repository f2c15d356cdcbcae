using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public abstract class CANFDTConstants
	{
		#region FDT constants

		/// <summary>FDT ID of the device type DevDescr.CANopenDevFDT device type</summary>
		public static readonly Guid FTD_GUID = new Guid("{3D8C8972-DE43-4457-9EBD-4BA59F2AC6B0}");

		#endregion
	}
}
