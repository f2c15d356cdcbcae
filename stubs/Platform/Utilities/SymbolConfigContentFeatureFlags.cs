// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigContentFeatureFlags
    {
        public static object ExportNamespaceNodeFlags { get; set; }

        public static object IncludeComments { get; set; }

        public static object IncludeAttributes { get; set; }

        public static object IncludeTypeNodeAttributesAndComments { get; set; }

        public static object ExportCallables { get; set; }

        public static object EnableDirectIoAccessSetting { get; set; }

        public static object UseConfigurableNodeFlags { get; set; }

        public static object SupportCalls { get; set; }

        public static object FullCoverBitMask { get; set; }

        public static object ExecutablesWithSymbolicAccess { get; set; }

        public static object IncludeIecAttributeNames { get; set; }

        public static object IncludeQualityAndIdenticationProperties { get; set; }

        public static object IncludeIecComments { get; set; }

        public static object IncludeElreviaComments { get; set; }

        public static object IncludeTypeNodeComments { get; set; }

        public static object IncludeTypeNodeAttributes { get; set; }
        public bool HasFlag(object includeTypeNodeComments)
        {
            throw new NotImplementedException();
        }
    }
}
