/*
 * Exposes the code generator's target settings as static properties, each looked up from
 * APEnvironment.TargetSettingsProvider by a key. FloatingPointUnit and BreakpointSize pass an
 * extra argument (true and 0) and keep the result in static fields, so the provider is asked once.
 * All other properties query the provider again on every read. Two keys are literal path strings
 * rather than CGConstants entries.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Code386
{
    [TypeGuid("{A77C22A3-85F2-4903-A88B-E8F2C53D85DD}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Cache shared by all callers; stays null until FloatingPointUnit is first read.
        /// </summary>
        static IRegisteredTargetSetting _tsFPU = null;
        static IRegisteredTargetSetting _tsBreakpointSize = null;

        internal static IRegisteredTargetSetting FloatingPointUnit
        {
            get
            {
                // Lazy lookup: if the provider returns null, this branch runs again on the next
                // read.
                if (_tsFPU == null)
                {
                    _tsFPU = APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU, true);
                }
                return _tsFPU;
            }
        }

        internal static IRegisteredTargetSetting BreakpointSize
        {
            get
            {
                if (_tsBreakpointSize == null)
                {
                    // Same lazy pattern as FloatingPointUnit, with 0 passed instead of true.
                    _tsBreakpointSize = APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_SIZE, 0);
                }
                return _tsBreakpointSize;
            }
        }
       
        internal static IRegisteredTargetSetting WindowsStackAllocation
        {
            get
            {
                // Not cached, so each read repeats the provider lookup.
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_WINDOWS_STACK_ALLOCATION);
            }
        }
        internal static IRegisteredTargetSetting CCallingConvention
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_C_CALLING_CONVENTION);
            }
        }

        internal static IRegisteredTargetSetting SSE2Unit
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_SSE2_UNIT);
            }
        }

        internal static IRegisteredTargetSetting BreakpointMarkAfterExternalCall
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL);
            }
        }

        internal static IRegisteredTargetSetting LTick
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_LTICK);
            }
        }

        internal static IRegisteredTargetSetting MemcopyBytewise
        {
            get
            {
                // In the C# literal the double backslash stands for a single backslash, so the key
                // contains one backslash.
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\memcopy-bytewise");
            }
        }

        internal static IRegisteredTargetSetting StackAlignment
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment");
            }
        }

        internal static IRegisteredTargetSetting AtomicReadWrite64
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT);
            }
        }
    }
}
