/*
 * Holds firmware details taken from a firmware file and its path. The constructor copies the
 * version string and the factory-application flag, then derives the drive type from how the
 * version starts. ToString returns the version.
 */
using EvreZo.Common;
using EvreZo.Common.Firmware;

namespace EvreZo.Inverter.BrilaVia.Model
{
	/// <summary>
	/// class for holding firmware info from zip file
	/// </summary>
	internal class Firmware: IFirmware
	{
		#region Properties

		public InverterType DriveType { get; set; }

		public bool FactoryApplicationIncluded { get; private set; }

		public string Version { get; private set; }

		public string Name { get; set; }

		public string Path { get; set; }

		#endregion Properties

		public Firmware(IFirmwareFile1 firmwareFile, string path)
		{ 
			Path = path;
			Version = firmwareFile.FwVersion;
			FactoryApplicationIncluded = firmwareFile.FactoryApplicationIncluded;
			// Must run after Version is assigned, because it reads it.
			SetDriveType();
		}


		private void SetDriveType()
		{
			// A version such as "2.05" matches only the second check and gives Gx. A version
			// matching no prefix leaves DriveType at its default value.
			if (Version.StartsWith("1."))
				DriveType = InverterType.Ax;

			if (Version.StartsWith("2."))
				DriveType = InverterType.Gx;

			if (Version.StartsWith("3."))
				DriveType = InverterType.Yx;

			if (Version.StartsWith("4"))
				DriveType = InverterType.Sx;
		}

		#region Overrides

		/// <summary>
		/// return the firmware version
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Version;
		}

		#endregion Overrides
	}
}
