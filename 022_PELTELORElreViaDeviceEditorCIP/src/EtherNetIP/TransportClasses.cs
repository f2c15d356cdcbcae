namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// The transport classes that a connection of the EDS file offers (one flag a class).
	/// </summary>
	public class TransportClasses
	{
		public bool CLASS_0;
		public bool CLASS_1;
		public bool CLASS_2;
		public bool CLASS_3;
		public bool CLASS_4;
		public bool CLASS_5;
		public bool CLASS_6;
	}
}
