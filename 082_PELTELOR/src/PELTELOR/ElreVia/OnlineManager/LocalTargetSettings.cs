/*
 * Maps each target setting the online manager reads to its backslash-separated path in the
 * settings tree and resolves it through the shared target settings provider from APEnvironment.
 * Nothing is cached, so a changed provider or setting shows up on the next read, and a caller
 * reading one setting in a loop may keep the result itself.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Accessors for the target settings that the online manager reads, addressed by their paths in
	/// the settings tree. Each access asks the provider anew.
	/// </summary>
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting RuntimeVersion { get { return Get("runtime_identification\\version"); } }
		internal static IRegisteredTargetSetting CompactDownload { get { return Get("runtime_features\\compact_download"); } }
		internal static IRegisteredTargetSetting FileTransferSupported { get { return Get("runtime_features\\file_transfer_supported"); } }
		internal static IRegisteredTargetSetting OnlyExplicitFeaturesSupported { get { return Get("runtime_features\\only_explicit_features_supported"); } }
		internal static IRegisteredTargetSetting InteractiveLoginTimeoutSeconds { get { return Get("runtime_features\\interactive_login_timeout_seconds"); } }
		internal static IRegisteredTargetSetting LockedModeSupported { get { return Get("runtime_features\\locked_mode_supported"); } }
		internal static IRegisteredTargetSetting OperationalModeSupported { get { return Get("runtime_features\\operational_mode_supported"); } }
		internal static IRegisteredTargetSetting UsersAndGroups { get { return Get("device-user-management\\users-and-groups"); } }
		internal static IRegisteredTargetSetting Rights { get { return Get("device-user-management\\rights"); } }
		internal static IRegisteredTargetSetting CodegeneratorGuid { get { return Get("codegenerator\\codegenerator-guid"); } }
		internal static IRegisteredTargetSetting LintDataTypes { get { return Get("codegenerator\\lint-data-types"); } }
		internal static IRegisteredTargetSetting Int64AsInt32 { get { return Get("codegenerator\\int64-as-int32"); } }
		internal static IRegisteredTargetSetting ByteAddressing { get { return Get("memory-layout\\byte-addressing"); } }
		internal static IRegisteredTargetSetting BitWordAddressing { get { return Get("memory-layout\\bit-word-addressing"); } }
		internal static IRegisteredTargetSetting CodeSegmentHeaderSize { get { return Get("memory-layout\\code-segment-header-size"); } }
		/// <summary>
		/// These two take their paths from CGConstants instead of a literal, so they follow
		/// whatever path is defined there.
		/// </summary>
		internal static IRegisteredTargetSetting MotorolaByteOrder { get { return Get(CGConstants.TRG_MOTOROLABYTEORDER); } }
		internal static IRegisteredTargetSetting ByteSupport { get { return Get(CGConstants.TRG_BYTESUPPORT); } }

		private static IRegisteredTargetSetting Get(string stPath)
		{
			// The provider is reached through APEnvironment, so reading any of these settings also
			// triggers the one-time dependency injection if nothing else has done so yet.
			return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
		}
	}
}
