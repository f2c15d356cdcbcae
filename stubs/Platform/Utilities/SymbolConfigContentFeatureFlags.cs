// Stand-in for the platform's symbol configuration content flags: what the symbol information
// includes besides the variables (one bit each; the combined names join their bits).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    [Flags]
    public enum SymbolConfigContentFeatureFlags
    {
        None = 0,
        IncludeIecComments = 0x1,
        IncludeElreviaComments = 0x2,
        IncludeComments = IncludeIecComments | IncludeElreviaComments,
        IncludeIecAttributeNames = 0x4,
        IncludeQualityAndIdenticationProperties = 0x8,
        IncludeAttributes = IncludeIecAttributeNames | IncludeQualityAndIdenticationProperties,
        IncludeTypeNodeComments = 0x10,
        IncludeTypeNodeAttributes = 0x20,
        IncludeTypeNodeAttributesAndComments = IncludeTypeNodeComments | IncludeTypeNodeAttributes,
        UseConfigurableNodeFlags = 0x40,
        ExportNamespaceNodeFlags = 0x80,
        SupportCalls = 0x100,
        ExportCallables = 0x200,
        ExecutablesWithSymbolicAccess = 0x400,
        EnableDirectIoAccessSetting = 0x800,
        FullCoverBitMask = 0xFFF
    }
}
