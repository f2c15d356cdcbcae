/*
 * Holds a device's type, id and version as read-only values. Numeric ids become two four-digit hex
 * words, and numeric versions become four dotted bytes.
 */
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region class DeviceIdentification:IDeviceIdentification

	internal class DeviceIdentification: IDeviceIdentification
	{
		private int _Type;
		private string _Id;
		private string _Version;

		public DeviceIdentification(long Type, long Id, string stVersion)
		{
			// The cast to int keeps only the low 32 bits of the long type.
			_Type = (int) Type;
			// Only the low 32 bits are shown. For example, Id 0x12345678 becomes "1234 5678", and
			// any higher bits are masked away.
			_Id = String.Format("{0:X4} {1:X4}",
				(Id >> 16) & 0xFFFF, Id & 0xFFFF);
			_Version = stVersion;
		}
		public DeviceIdentification(long Type, long Id, long Version)
		{
			_Type = (int) Type;
			_Id = String.Format("{0:X4} {1:X4}",
				(Id >> 16) & 0xFFFF, Id & 0xFFFF);
			_Version = String.Format("{0}.{1}.{2}.{3}",
				(Version >> 24) & 0xFF,
				(Version >> 16) & 0xFF,
				(Version >> 8) & 0xFF,
				Version & 0xFF);
		}
		
		
		#region IDeviceIdentification Members

		public int Type
		{
			get { return _Type; }
		}

		public string Id
		{
			get { return _Id ; }
		}

		public string Version
		{
			get { return _Version; }
		}

		#endregion
	}

	#endregion
}
