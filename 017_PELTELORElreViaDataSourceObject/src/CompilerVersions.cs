/*
 * Answers compiler version questions through static boolean properties. Each property asks
 * APEnvironment.CompilerVersionMgr again on every read and caches nothing. Most are plain "at
 * least version x" checks. The two ACTIVE properties describe a range inside one release line plus
 * every release from a later line onwards.
 */
namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Properties that hold information about compiler versions
    /// </summary>
    public static class CompilerVersions
    {
	    public static bool GE_V33_1_10
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 10); }
		}

        public static bool V33_1_40_ACTIVE
        {
            get
            {
                return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) &&
                        !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0) ||
                        APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0));
            }
        }
        
        public static bool V34_1_30_ACTIVE
        {
            get
            {
                return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 30) &&
                        !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) ||
                        APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0));
            }
        }

        public static bool GE_V34
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); }
        }

        public static bool GE_V34_1
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0); }
        }

        public static bool GE_V34_3
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); }
        }

        public static bool GE_V35
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); }
        }

        public static bool GE_V35_1
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
        }

        public static bool GE_V35_2
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); }
        }

        public static bool GE_V35_3
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); }
        }

        public static bool GE_V35_4
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); }
        }

        public static bool GE_V35_7
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); }
        }

        public static bool GE_V35_10
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
        }

        public static bool GE_V35_11
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); }
        }

        /// <summary>
        /// Exact complement of GE_V35_10, so it is true for every version below 3.5.10.0.
        /// </summary>
        public static bool LT_V35_10
        {
            get { return !GE_V35_10; }
        }
    }
}
