/*
 * Wraps CompilerVersionMgr.CompilerVersionGreaterEq in named flags, so code generation can switch
 * its output by the active compiler version. Each property asks the manager again on every read;
 * nothing is cached here. The four arguments mirror the digits in each property name. For example,
 * GE_V35_3_40 checks 3, 5, 3, 40, and LT_V35_1 is the negation of the 3, 5, 1, 0 check.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// short hand to CompilerVersionManager
	/// </summary>
	static class CompilerVersions
	{
		internal static bool GE_V35
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
			}
		}

		internal static bool GE_V35_1
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			}
		}

		internal static bool GE_V35_3
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0);
			}
		}

		internal static bool GE_V35_3_40
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40);
			}
		}

		internal static bool GE_V35_4
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
			}
		}

		internal static bool GE_V35_5
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
			}
		}

		/// <summary>
		/// This is always the exact opposite of GE_V35_1. AbstractDataSourceLanguageModelProvider
		/// uses it to keep the language-model wrapper element for compilers below that version.
		/// </summary>
		internal static bool LT_V35_1
		{
			get
			{
				return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			}
		}

		internal static bool GE_V35_6
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
			}
		}

		internal static bool GE_V35_8
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}

		internal static bool GE_V35_8_30
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30);
			}
		}

		internal static bool GE_V35_9
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0);
			}
		}

		internal static bool GE_V35_9_50
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 50);
			}
		}

		// new in V3.5.10
		internal static bool GE_V35_10
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
			}
		}

		// new in V3.5.10.10
		internal static bool GE_V35_10_10
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10);
			}
		}

		// new in V3.5.11
		internal static bool GE_V35_11
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
			}
		}

		// new in V3.5.11.10
		internal static bool GE_V35_11_10
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10);
			}
		}

        // new in V3.5.12
        internal static bool GE_V35_12
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
            }
        }
	}
}
