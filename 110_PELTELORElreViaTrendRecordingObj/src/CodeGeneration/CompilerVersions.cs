/*
 * Tells whether the compiler version in use is at least 3.5.7, 3.5.8, 3.5.10 or 3.5.11.20. Nothing
 * is cached: every property read asks the compiler version manager again.
 */
namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
	/// <summary>
	/// short hand to CompilerVersionManager
	/// </summary>
	static class CompilerVersions
	{
		internal static bool GE_V35_7
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
		}

		internal static bool GE_V35_8
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}

		internal static bool GE_V35_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
		}

		internal static bool GE_V35_11_20
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20); }
		}
	}
}
