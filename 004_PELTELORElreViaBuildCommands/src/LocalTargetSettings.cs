using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// The target settings that the build commands read, as the target settings provider registers
	/// them (fetched on each access).
	/// </summary>
	internal static class LocalTargetSettings
	{
		/// <summary>Whether the device uses the Motorola (big endian) byte order.</summary>
		internal static IRegisteredTargetSetting MotorolaByteOrder
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
		}
	}
}
