/*
 * Holds four boolean general settings of a CAN device as a plain struct.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.ObjectClone;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public struct GeneralParameters
	{
		public bool bCreateAllSDOs;
		public bool bOptionalDevice;
		public bool bNoInit;
		public bool bResetNode;
	}
	
}
