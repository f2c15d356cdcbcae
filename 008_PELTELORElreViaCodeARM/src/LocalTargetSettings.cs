/*
 * Exposes the code generator's target settings as static properties, each resolving a registered
 * setting by key from the environment's target settings provider. Nothing is cached, so every read
 * calls the provider again, and the class holds no fields of its own.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
	/// <summary>
	/// Target settings used by the code generator.
	/// </summary>
	[TypeGuid("{616F164D-BCD9-424B-BE4C-C142D203B7C4}")]
	internal class LocalTargetSettings : ITargetSettingsUser
    {
		/// <summary>
		/// Resolved on every get, so a caller that reads it repeatedly makes one provider lookup
		/// per read.
		/// </summary>
		internal static IRegisteredTargetSetting MotorolaByteOrder
        {
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
		}
		internal static IRegisteredTargetSetting FloatingPointUnit
        {
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU); }
		}
		internal static IRegisteredTargetSetting CCallingConvention
        {
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_C_CALLING_CONVENTION); }
		}
		internal static IRegisteredTargetSetting AtomicReadWrite64
        {
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT); }
		}
		internal static IRegisteredTargetSetting CEStackframe
        {
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_CESTACKFRAME); }
		}
		internal static IRegisteredTargetSetting StackAlignment
		{
			// Looked up by a literal key path rather than a constant from CGConstants.
			get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment"); }
		}
		internal static IRegisteredTargetSetting ReservedRegisters
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_RESERVED_REGISTERS); }
		}
	}
}
