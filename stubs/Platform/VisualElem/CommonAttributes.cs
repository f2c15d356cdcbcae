// Stand-in for the platform (declared from what its callers use): bit flags of the common type
// node attributes (its callers combine them with | and keep them in an unsigned long bit set).
namespace PELTELOR.ElreVia.VisualElem
{
    [System.Flags]
    public enum CommonAttributes : ulong
    {
        VisuProperties = 1UL << 0,
        Visible = 1UL << 1,
        OmitAssign = 1UL << 2,
        FlagBase = 1UL << 3,
        FlagOffset = 1UL << 4,
        FlagValue = 1UL << 5,
        FlagVariable = 1UL << 6,
        AddressAssign = 1UL << 7,
        ExactType = 1UL << 8,
        MultipleUsage = 1UL << 9,
        AllocateText = 1UL << 10,
        TypeAssignSource = 1UL << 11,
        TypeAssignDest = 1UL << 12,
        ComplexElementInitProvider = 1UL << 13,
        Input = 1UL << 14,
        Storable = 1UL << 15,
        Animation = 1UL << 16,
        Category = 1UL << 17,
        ExpressionAllowed = 1UL << 18,
        Editable = 1UL << 19,
        EditableChildren = 1UL << 20,
        VisibleChildren = 1UL << 21,
        VisuBlobInit = 1UL << 22,
        SizeAssignSource = 1UL << 23,
        SizeAssignDest = 1UL << 24,
        EditorType = 1UL << 25,
        BitOffsetNode = 1UL << 26,
        AttachedInstanceVariable = 1UL << 27,
        UseInitValue = 1UL << 28,
        ConfigurationType = 1UL << 29,
        ConfigurationDefault = 1UL << 30,
        TextIdNode = 1UL << 31,
        TooltipIdNode = 1UL << 32,
        TriggerStandardInput = 1UL << 33,
        RequiresValue = 1UL << 34,
        PossibleRequiredValue = 1UL << 35,
        UseOnlyVarAccess = 1UL << 36,
        PossibleOnlyVarAccess = 1UL << 37,
        UseDefaultToggleTapVariable = 1UL << 38,
        TextId = 1UL << 39,
        TooltipId = 1UL << 40,
        EditableChilds = 1UL << 41,
        VisibleChilds = 1UL << 42
    }
}
