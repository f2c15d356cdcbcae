/*
 * Integer module type ids and device family name strings kept as shared constants;
 * DevicePNIOEditorFactory compares each connector's ModuleType against ModuleTypeIds to choose an
 * editor.
 */
#region Using


#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	#region Module Types

	/// <summary>
	/// The class is abstract and holds only constants, so it is never instantiated. The ids are not
	/// in declaration order (device 83, submodule 84), so match them by name, not by position.
	/// </summary>
	internal abstract class ModuleTypeIds
	{
		public const int PNIOMaster = 80;
		public const int PNIOSlave = 81;
		public const int PNIOModule = 82;
		public const int PNIOSubmodule = 84;
		public const int PNIODevice = 83;
		public const int PNIODeviceModule = 87;
	}

	#endregion

	#region Device Families

	/// <summary>
	/// These are static readonly fields rather than const, so their values are read at run time.
	/// </summary>
	internal abstract class FamilyStrings
	{
		public static readonly string General = "General";
		public static readonly string Drives = "Drives";
		public static readonly string Switching_Devs = "Switching Devices";
		public static readonly string IO = "I_O";
		public static readonly string Valves = "Valves";
		public static readonly string Controllers = "Controllers";
		public static readonly string HMI = "HMI";
		public static readonly string Encoders = "Encoders";
		public static readonly string NCRC = "NC_RC";
		public static readonly string Gateway = "Gateway";
		public static readonly string PLC = "PLC";
		public static readonly string Ident_Systems = "Ident Systems";
		public static readonly string PROFIBUS_PA_Profile = "PROFIBUS PA Profile";
		public static readonly string Network_Components = "Network Components";
		public static readonly string Sensors = "Sensors";
	}

	#endregion
}
