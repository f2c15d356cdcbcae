// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    [System.Flags]
    public enum CategoryFlags : long
    {
        GenerateTopLevel = 1L << 0,
        EditableSignatures = 1L << 1,
        BracketAfterSelect = 1L << 2,
        NoSearchFolder = 1L << 3,
        AllowArrays = 1L << 4,
        InsertWithArguments = 1L << 5,
        InsertWithNamespacePrefix = 1L << 6,
        RemoveTemps = 1L << 7,
        RemoveConstants = 1L << 8,
        RemoveInOut = 1L << 9,
        TopLevelPOUvarsOnly = 1L << 10,
        RemoveStructures = 1L << 11,
        KeepDeviceVariables = 1L << 12,
        ToBaseVariablesOnly = 1L << 13,
        RemoveReferences = 1L << 14,
        SubSignaturesOnly = 1L << 15,
        DeniedAccess = 1L << 16,
        QualifiedNamesOnly = 1L << 17,
        ReadOnlyStructVarsAsConst = 1L << 18,
        FilterByIECType = 1L << 19,
        FilterByPointerAssignability = 1L << 20,
        Enable = 1L << 21,
        Structuring_exanded = 1L << 22,
        This = 1L << 23,
        SubSignatures = 1L << 24,
        ICF_SKIPS_TYPE_CRITERION = 1L << 25,
        ShowGlobalVariableLists = 1L << 26,
        SystemInputAssistant = 1L << 27,
        ForceStructuredView = 1L << 28,
        ShowScopeSelection = 1L << 29,
        TypeColumn = 1L << 30,
        AddressColumn = 1L << 31,
        OriginColumn = 1L << 32,
        ArgsCheckBoxAlwaysEnabled = 1L << 33,
        NamespaceCheckBox = 1L << 34,
        SectionLocal = 1L << 35,
        showMarkedOnly = 1L << 36,
        useBoth = 1L << 37
    }
}
