/*
 * Wraps version checks of the active compiler as boolean properties, each passing four version
 * parts to the compiler version manager from APEnvironment. Nothing is cached: every read asks the
 * manager again, so the answer follows whatever version is active at that moment.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Short hand to the compiler version manager: GE_V35_M_P is true when the active compiler
    /// version is 3.5.M.P or newer.
    /// </summary>
    static class CompilerVersions
    {
        internal static bool GE_V35_1
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
        }

        internal static bool GE_V35_5_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); }
        }

        internal static bool GE_V35_5_50
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 50); }
        }

        internal static bool GE_V35_6_40
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40); }
        }

        internal static bool GE_V35_7_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
        }

        internal static bool GE_V35_7_40
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 40); }
        }

        internal static bool GE_V35_7_51
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 51); }
        }

        internal static bool GE_V35_8_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
        }

        internal static bool GE_V35_8_30
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30); }
        }

        internal static bool GE_V35_9_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); }
        }

        internal static bool GE_V35_10_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
        }

        internal static bool GE_V35_10_20
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20); }
        }

        internal static bool GE_V35_11_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
        }

        internal static bool GE_V35_11_10
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10); }
        }

        internal static bool GE_V35_12_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); }
        }

        /// <summary>The active compiler version, for diagnostic messages only.</summary>
        internal static string ActiveCompilerVersionForDiagnosticsOnly
        {
            // The version in use is only turned into text here, while comparisons go through the
            // GE properties.
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString(); }
        }
    }
}
